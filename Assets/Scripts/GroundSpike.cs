/*
 * Holds bodies impaled on the spike with a pair of joints per body: a friction joint whose
 * resisting force depends on the spike's tilt, and a slider joint. Trigger contact kills a
 * touching player, or takes an existing corpse, and AddBody attaches the joints once per body.
 * Update recomputes the force from the z angle and pushes it into every friction joint. Joints are
 * removed through DestroyJoint, either by BodyFalls when a detector reports a corpse leaving or by
 * CheckBodyFall's bounds test.
 */
using UnityEngine;

public class GroundSpike : MonoBehaviour
{
    /// <summary>
    /// This is the force limit given to friction joints. It stays 0 until the first Update computes
    /// it from the angle, so a body attached before then gets 0.
    /// </summary>
    protected float _currForce;

    [Tooltip("最大阻力")][SerializeField] 
    protected float _maxForce = 80;

    // Update is called once per frame
    protected virtual void Update()
    {
        ChangedAttributeByAngle();
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        // Colliders on objects named RangeDetect, the same name CheckBodyFall looks up as its
        // detector, never get joints.
        if (other.gameObject.name != "RangeDetect")
        {
            AddBody(other);
        }
    }

    public virtual void OnTriggerStay2D(Collider2D other)
    {
        // Stay also calls AddBody on each physics step, and the existing-joint check in AddBody
        // keeps this from stacking joints on one body.
        if (other.gameObject.name != "RangeDetect")
        {
            AddBody(other);
        }
    }

    /// <summary>
    /// 添加钉子与碰撞体之间的关节
    /// </summary>
    /// <param name="other">碰撞的物体</param>
    protected virtual void AddBody(Collider2D other)
    {
        Rigidbody2D targetRb = null;    // 用于记录要受影响的游戏物体刚体

        if (other.gameObject.CompareTag("Player"))
        {
            // 角色碰到时的处理
            Prisoner prisoner = other.transform.root.GetComponent<Prisoner>();
            Corpse corpse = prisoner.DieWithWeapon();
            if (!corpse)
            {
                return;
            }
            
            targetRb = corpse.GetComponent<Rigidbody2D>();
            corpse.transform.parent = gameObject.transform.parent;
            // 与地面生成摩擦力，为了解决穿模问题
            targetRb.isKinematic = true;
            corpse.GetComponent<PMSetting>().SetLowFriction();
            targetRb.isKinematic = false; 

        }
        else if (other.gameObject.CompareTag("Corpse"))
        {
            // 碰到尸体时的处理
            targetRb = other.gameObject.GetComponent<Rigidbody2D>();
        }
        
        
        // 给玩家绑定摩擦力
        if (targetRb)
        {
            // 判断是否已经有关节了
            FrictionJoint2D[] joint2Ds = GetComponents<FrictionJoint2D>();
            // If a friction joint is already connected to this body, the body was handled earlier,
            // so no new joints are added.
            for (int i = 0; i < joint2Ds.Length; i++)
            {
                Rigidbody2D rb = joint2Ds[i].connectedBody;
                if (rb == targetRb)
                {
                    // 说明玩家已经挂载关节了
                    return;
                }
            }
            
            // 没有则挂载一个联合摩擦力和滑块的刚体关节
            // 挂载摩擦力关节
            FrictionJoint2D tempJt = gameObject.AddComponent<FrictionJoint2D>();
            tempJt.connectedBody = targetRb;
            tempJt.maxTorque = 10000;
            tempJt.maxForce = _currForce;
            
            // 给关节设置锚点
            Vector2 intersectionPoint = CalIntersectionPoint(new Vector2(targetRb.gameObject.transform.position.x, targetRb.gameObject.transform.position.y));
            tempJt.autoConfigureConnectedAnchor = false;
            tempJt.connectedAnchor = new Vector2(0, 0);
            // The anchor is the offset from the spike's position to the foot of the perpendicular
            // from the body's position, divided by 10. The body side is anchored at its own
            // origin.
            tempJt.anchor = (intersectionPoint - new Vector2(transform.position.x, transform.position.y)) /10;
            
            // 挂载滑块的刚体关节
            SliderJoint2D sliderJoint2D = gameObject.AddComponent<SliderJoint2D>();
            sliderJoint2D.autoConfigureConnectedAnchor = true;
            sliderJoint2D.connectedBody = targetRb;
            sliderJoint2D.autoConfigureAngle = false;
            // The angle is fixed at 90 degrees instead of being derived from the two bodies'
            // positions.
            sliderJoint2D.angle = 90;
            
        }
    }

    /// <summary>
    /// 摧毁指定钉子与指定刚体上的约束关节
    /// </summary>
    /// <param name="jt">关节</param>
    protected void DestroyJoint(Joint2D jt)
    {
        // Expects a connected body that carries PMSetting. Its normal friction is restored before
        // the link is cleared and the joint destroyed.
        Rigidbody2D body = jt.connectedBody;
        body.isKinematic = true;
        body.GetComponent<PMSetting>().SetNormalFriction();
        body.isKinematic = false;
        jt.connectedBody = null;
        Destroy(jt);
    }

    /// <summary>
    /// 掉落身体判断
    /// </summary>
    public void BodyFalls(GameObject body)
    {
        Debug.Log(gameObject.name);
        // Removes at most one friction joint and one slider joint linked to the body's
        // Rigidbody2D, because each search stops at its first match.
        FrictionJoint2D[] fJts = GetComponents<FrictionJoint2D>();
        SliderJoint2D[] sJts = GetComponents<SliderJoint2D>();

        // 查找摩擦力关节
        for (int i = 0; i < fJts.Length; i++)
        {
            Rigidbody2D rb = fJts[i].connectedBody;
            if (body.GetComponent<Rigidbody2D>() == rb)
            {
                // 说明找到了，删的是摩擦力关节
                DestroyJoint(fJts[i]);
                break;
            }
        }
        
        // 查找滑块关节
        for (int i = 0; i < sJts.Length; i++)
        {
            Rigidbody2D rb = sJts[i].connectedBody;
            if (body.GetComponent<Rigidbody2D>() == rb)
            {
                // 说明找到了，删的是滑块关节
                DestroyJoint(sJts[i]);
                break;
            }
        }
        
        
    }

    /// <summary>
    /// 根据钉子指向的角度不同，设置摩擦力数值
    /// </summary>
    protected void ChangedAttributeByAngle()
    {
        // Force scales with the cosine of the z angle. With a maximum of 80, an upright spike (0
        // degrees) gives 80, 60 degrees gives 40, and 90 degrees gives about 0.
        float current = _maxForce * Mathf.Cos(Mathf.Deg2Rad * transform.eulerAngles.z);
        // Joints are rewritten only when the value changes, so a spike that doesn't turn leaves
        // them alone.
        if (current != _currForce)
        {
            _currForce = current;
        
            // 设置修改
            FrictionJoint2D[] fJts = GetComponents<FrictionJoint2D>();
            for (int i = 0; i < fJts.Length; i++)
            {
                Debug.Log(_currForce);
                fJts[i].maxForce = _currForce;
            }
        }
    }

    /// <summary>
    /// 计算点point经过线（钉子）的垂线与钉子线的交点 (钉子与摩擦力焦点需要经过此点)
    /// </summary>
    /// <param name="point">需要经过垂线的指定点</param>
    protected Vector2 CalIntersectionPoint(Vector2 point)
    {
        // 记录钉子所在直线方程的斜率k
        float k = Mathf.Tan(Mathf.Deg2Rad * transform.eulerAngles.z); // 获取钉子所在直线的斜率
        // 获取钉子所处直线的基础坐标
        Vector2 linepoint = transform.position;
        // Projects point onto the line through the spike's position with slope tan(z). For
        // example, with the spike at the origin, z at 45 degrees (k = 1) and point (2, 0): newX =
        // (0 + 0 + 2) / 2 = 1 and newY = 1, giving (1, 1). As z nears 90 degrees, k grows large
        // and newX approaches the spike's x.
        float newX = (k * k * linepoint.x + k * (point.y - linepoint.y) + point.x) / (k * k + 1); // 计算过指定坐标而且垂直与钉子的直线跟钉子方向的直线交点的横坐标
        float newY = k * (newX - linepoint.x) + linepoint.y; // 计算过指定坐标而且垂直与钉子的直线跟钉子方向的直线交点的纵坐标
        return new Vector2(newX, newY);
    }
    
    /// <summary>
    /// 检测是否还glue需要掉落
    /// </summary>
    protected void CheckBodyFall()
    {
        FrictionJoint2D[] fJts = GetComponents<FrictionJoint2D>();
        SliderJoint2D[] sJts = GetComponents<SliderJoint2D>();
        
        // Returns when no friction joint exists, even if slider joints remain.
        if (fJts.Length == 0)
        {
            return;
        }
        
        // 获取检测器的范围
        BoxCollider2D boxCollider2D = transform.Find("RangeDetect").GetComponent<BoxCollider2D>();
        var range = boxCollider2D.bounds;
        
        // 判断是否掉落
        // 判断摩擦力
        for (int i = 0; i < fJts.Length; i++)
        {
            // 获取联合摩擦力的刚体
            Rigidbody2D rb = fJts[i].connectedBody;
            // A body counts as fallen once its origin leaves the detector's world bounds. Each
            // joint type is checked separately.
            if (!range.Contains(rb.gameObject.transform.position))
            {
                DestroyJoint(fJts[i]);
            }
        }
        
        // 判断滑块
        for (int i = 0; i < sJts.Length; i++)
        {
            // 获取联合滑块的刚体
            Rigidbody2D rb = sJts[i].connectedBody;
            if (!range.Contains(rb.gameObject.transform.position))
            {
                DestroyJoint(sJts[i]);
            }
        }
    }
}
