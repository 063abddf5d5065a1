/*
 * Swaps the physics material on a Collider2D and Rigidbody2D between three materials built at
 * runtime (normal, high and low friction) that share one bounciness. Init must be called with the
 * components first; it builds the materials and sets NORMAL. Afterwards, a Player or Wood touching
 * at an angle within _minAngle to _maxAngle can switch friction, and leaving contact with Player,
 * Corpse or Wood resets it to NORMAL. Every change passes through SetFriction, which asks
 * CanChangeFriction before applying anything.
 */
using UnityEngine;

public class PMSetting : MonoBehaviour
{
    public enum FrictionState
    {
        NONE,
        NORMAL,
        LOW,
        HIGH,
    }
    [SerializeField]
    private float _frictionLow;


    //////////////////////////////
    /// 物理材质配置

    [Header("物理材质配置")]

    [SerializeField]
    private float _frictionHigh = 6;  // 同极接触的摩擦力
    [SerializeField]
    private float _frictionNormal = 0.2f; // 与地面的摩擦力

    [Tooltip("弹性系数")]
    [SerializeField]
    private float _bounciness;

    [SerializeField]
    private float _minAngle = 60f; // 最小角度
    [SerializeField]
    private float _maxAngle = 120f; // 最大角度

    /// <summary>
    /// Starts as NONE, so the NORMAL request at the end of InitFriction always counts as a change
    /// and assigns the materials.
    /// </summary>
    private FrictionState _frictionState;


    private Rigidbody2D _rigidbody2D;
    private Collider2D _collider2D;

    /// <summary>
    /// Built once per component; the null checks in InitFriction let Init run again without
    /// recreating them.
    /// </summary>
    private PhysicsMaterial2D HighPM;
    private PhysicsMaterial2D NormalPM;
    private PhysicsMaterial2D LowPM;

    public FrictionState Get_frictionState()
    {
        return _frictionState;
    }

    /// <summary>
    /// 初始化
    /// 目前为rigidbody和collider这两个组件初始化物理系统
    /// </summary>
    /// <param name="rigidbody"></param>
    /// <param name="collider"></param>
    public void Init(Rigidbody2D rigidbody, Collider2D collider)
    {
        _rigidbody2D = rigidbody;
        _collider2D = collider;
        InitFriction();
    }

    /// <summary>
    /// 初始化摩擦力
    /// </summary>
    private void InitFriction()
    {
        if (HighPM == null)
        {
            HighPM = new PhysicsMaterial2D("HighPM");
            HighPM.bounciness = _bounciness;
            HighPM.friction = _frictionHigh;
        }

        if (NormalPM == null)
        {
            NormalPM = new PhysicsMaterial2D("NormalPM");
            NormalPM.bounciness = _bounciness;
            NormalPM.friction = _frictionNormal;
        }

        if (LowPM == null)
        {
            LowPM = new PhysicsMaterial2D("LowPM");
            LowPM.bounciness = _bounciness;
            LowPM.friction = _frictionLow;
        }

        SetFriction(FrictionState.NORMAL);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        CheckStackFriction(col.collider);
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        CheckStackFriction(col.collider);
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        ResetFriction(col);
    }

    /// <summary>
    /// 重设摩擦力
    /// </summary>
    private void ResetFriction(Collision2D col)
    {
        // Before Init, _rigidbody2D is unset and contact exits are ignored.
        if (!_rigidbody2D)
        {
            return;
        }

        if((col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Corpse") || col.gameObject.CompareTag("Wood")))
        {
            SetFriction(FrictionState.NORMAL);

            // Besides restoring NORMAL friction, this clears any rigidbody constraints, releasing
            // frozen axes or rotation.
            if (_rigidbody2D.constraints != RigidbodyConstraints2D.None)
            {
                _rigidbody2D.constraints = RigidbodyConstraints2D.None;
            }
        }
    }

    /// <summary>
    /// 检查叠加摩擦力
    /// </summary>
    /// <param name="collider"></param>
    private void CheckStackFriction(Collider2D collider)
    {
        // Colliders with other tags leave both flags false, and nothing changes for them.
        bool isWood = false;
        bool isPlayer = false;

        if (collider.CompareTag("Player"))
        {
            isPlayer = true;
        }
        else if (collider.CompareTag("Wood"))
        {
            isWood = true;
        }

        // 碰撞方的坐标
        Vector2 pos = collider.transform.position;
        Vector2 offset = pos - (Vector2)transform.position;    // 方向
        // Vector2.Angle is unsigned (0 to 180), measured from +x toward the other object's pivot.
        // With the defaults 60 to 120, an object straight above and one straight below both give
        // 90, so only the Wood branch tells above from below, using the y bounds.
        float angle = Vector2.Angle(Vector2.right, offset);

        // 本物体的坐标
        float maxY = _collider2D.bounds.max.y;
        float minY = _collider2D.bounds.min.y;

        if(isPlayer)
        {
            // 角色从上方落下
            if (angle >= _minAngle && angle <= _maxAngle)
            {
                SetFriction(FrictionState.HIGH);
            }
        }
        else if(isWood)
        {
            if (angle >= _minAngle && angle <= _maxAngle)
            {
                // Wood whose pivot is above this top edge sets NORMAL, and Wood below the bottom
                // edge sets HIGH; a pivot within the vertical span changes nothing.
                if (pos.y > maxY) // 在上边
                {
                    SetFriction(FrictionState.NORMAL);
                }
                else if(pos.y < minY) // 在下边
                {
                    SetFriction(FrictionState.HIGH);
                }
            }
        }
    }

    /// <summary>
    /// 设置摩擦力
    /// </summary>
    /// <param name="frictionState"></param>
    private void SetFriction(FrictionState frictionState)
    {
        // 不满足要求就返回
        if(!CanChangeFriction(ref frictionState))
        {
            return;
        }

        _frictionState = frictionState;

        // 改变碰撞体的物理材质
        ChangeColliderPM(_frictionState);

        // 改变刚体的物理材质
        ChangeRigidbodyPM(_frictionState);
    }

    /// <summary>
    /// 检查是否可以改变摩擦力
    /// </summary>
    /// <param name="frictionState"></param>
    /// <returns></returns>
    private bool CanChangeFriction(ref FrictionState frictionState)
    {
        // 如果存在刚体就检查
        if(_rigidbody2D)
        {
            // 刚体类型
            if(_rigidbody2D.bodyType == RigidbodyType2D.Static && frictionState != FrictionState.NORMAL)
            {
                return false;
            }

            // 速度
            if(Mathf.Abs(_rigidbody2D.velocity.y) > 0.1f && frictionState == FrictionState.HIGH)
            {
                frictionState = FrictionState.NORMAL;
            }
        }

        // Compared after any downgrade, so the material swap is skipped when the resulting state
        // matches the current one.
        if(_frictionState == frictionState)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 改变碰撞体的物理材质
    /// </summary>
    /// <param name="frictionState"></param>
    private void ChangeColliderPM(FrictionState frictionState)
    {
        if (!_collider2D)
        {
            return;
        }

        switch (frictionState)
        {
            case FrictionState.NORMAL:
                _collider2D.sharedMaterial = NormalPM;
                break;
            case FrictionState.HIGH:
                _collider2D.sharedMaterial = HighPM;
                break;
            case FrictionState.LOW:
                _collider2D.sharedMaterial = LowPM;
                break;
        }
    }

    /// <summary>
    /// 改变刚体的物理材质
    /// </summary>
    /// <param name="frictionState"></param>
    private void ChangeRigidbodyPM(FrictionState frictionState)
    {
        if(!_rigidbody2D)
        {
            return;
        }

        // Velocity and angular velocity are saved before the body type changes, and written back
        // below for Dynamic bodies so the swap leaves motion unchanged.
        Vector2 vel = _rigidbody2D.velocity;
        float angularVel = _rigidbody2D.angularVelocity;

        RigidbodyType2D rigidbodyType = _rigidbody2D.bodyType;

        // The material is assigned while the body is Static, then the original body type is
        // restored.
        _rigidbody2D.bodyType = RigidbodyType2D.Static;

        switch (frictionState)
        {
            case FrictionState.NORMAL:
                _rigidbody2D.sharedMaterial = NormalPM;
                break;
            case FrictionState.HIGH:
                _rigidbody2D.sharedMaterial = HighPM;
                break;
            case FrictionState.LOW:
                _rigidbody2D.sharedMaterial = LowPM;
                break;
        }

        _rigidbody2D.bodyType = rigidbodyType;


        // 防止速度改变
        if (rigidbodyType == RigidbodyType2D.Dynamic)
        {
            _rigidbody2D.velocity = vel;
            _rigidbody2D.angularVelocity = angularVel;
        }
    }

    /// <summary>
    /// 设置为正常摩擦力
    /// </summary>
    public void SetNormalFriction()
    {
        // The public setters go through the same checks, so, for example, SetLowFriction on a
        // Static body does nothing.
        SetFriction(FrictionState.NORMAL);
    }

    /// <summary>
    /// 设置为低摩擦系数
    /// </summary>
    public void SetLowFriction()
    {
        SetFriction(FrictionState.LOW);
    }
}
