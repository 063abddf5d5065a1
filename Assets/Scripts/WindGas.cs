/*
 * Wind zone that pushes the rigidbodies of objects inside it. Each physics step it runs the
 * per-collider TakeEffect on every tracked collider, which casts parallel rays through the part of
 * the collider inside the wind, counts the rays whose first solid hit is that collider, and
 * applies a force scaled by the exposed width and that fraction, switching the Prisoner's
 * wind-zone state to match. The parameterless TakeEffect instead pushes only the most upstream
 * Player or Corpse with the plain _windForce. InitRange and ChangeRange are emptied, so _zoneRange
 * keeps its authored scale.
 */
using UnityEngine;

public class WindGas : Gas
{
    [Tooltip("风力大小(如果使用精确范围模式，风力大小指的是每单位受风面收到的力大小)")]
    [SerializeField]
    private float _windForce;

    [Tooltip("是否限制速度")]
    [SerializeField]
    private bool _limitSpeed;

    [Tooltip("发射射线时是否绘制射线")]
    [SerializeField]
    private bool _drawDebugLine = true;

    [Tooltip("限制最大速度")]
    [SerializeField]
    private float _maxSpeed = 10;

    [Tooltip("饰品受力的参数")]
    [SerializeField]
    private float _skinForceParameter = 0.4f;

    [Header("是否使用原声音效")]
    [SerializeField]
    private bool _useSFX = true;

    private event EventBase.EventDelegate _blowEvent;

    protected override void Awake()
    {
        base.Awake();

        // base.Awake runs first, setting the direction and zone length and calling the emptied
        // InitRange.
        Init();
    }

    private void Init()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        this._blowEvent += AudioSystem.GetInstance().Play;
    }

    protected override void FixedUpdate()
    {
        // base.FixedUpdate calls ChangeRange, which is empty here, so only the per-collider pushes
        // below do work.
        base.FixedUpdate();

        for (int i = 0; i < this._objects.Count; i++)
        {
            TakeEffect(this._objects[i]);
        }

        // With _useSFX set, the event goes to AudioSystem's Play every physics step with the
        // WIND_ZONE type.
        if (_useSFX)
        {
            this._blowEvent(this.gameObject, EventBase.EventType.WIND_ZONE);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        // Marks the player as in the wind as soon as it enters; the ray test in TakeEffect can
        // switch it off on the next step.
        if (other.CompareTag("Player"))    // 用到Player的属性，不好，但是暂时没有更好的方法
        {
            Prisoner player = other.transform.root.GetComponent<Prisoner>();
            player.EnterWindZone();
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        base.OnTriggerStay2D(other);
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {
        base.OnTriggerExit2D(other);
    }

    protected override bool TakeEffect(Collider2D other)
    {
        if (!base.TakeEffect(other))
        {
            return false;
        }

        // 初始化射线
        Vector2[] ray2DPoints = new Vector2[this._detectRayCount];
        Bounds windBounds = this.GetComponent<Collider2D>().bounds;
        // Clamps the collider's bounds to the wind collider's bounds, leaving the overlap
        // rectangle the rays are spread over.
        Vector2 pointMin = other.bounds.min;
        if (windBounds.min.x > pointMin.x)
        {
            pointMin = new Vector2(windBounds.min.x, pointMin.y);
        }
        if (windBounds.min.y > pointMin.y)
        {
            pointMin = new Vector2(pointMin.x, windBounds.min.y);
        }

        Vector2 pointMax = other.bounds.max;
        if (windBounds.max.x < pointMax.x)
        {
            pointMax = new Vector2(windBounds.max.x, pointMax.y);
        }
        if (windBounds.max.y < pointMax.y)
        {
            pointMax = new Vector2(pointMax.x, windBounds.max.y);
        }

        // Pulls each edge 0.001 inward so the outer rays lie inside the overlap instead of on its
        // border.
        pointMin.x += 0.001f;
        pointMin.y += 0.001f;
        pointMax.x -= 0.001f;
        pointMax.y -= 0.001f;

        float lengthX = pointMax.x - pointMin.x;
        float lengthY = pointMax.y - pointMin.y;
        // Spacing assumes at least two rays: with 3 rays over an overlap height of 2, rays sit at
        // offsets 0, 1 and 2 from pointMin.
        float suggestedIntervalDivisionX = lengthX / (_detectRayCount - 1);
        float suggestedIntervalDivisionY = lengthY / (_detectRayCount - 1);

        for (int i = 0; i < this._detectRayCount; i++)
        {
            switch (this._gasDirection)
            {
                case GasDir.RIGHT:
                case GasDir.LEFT:
                    // Rays start on the line through _zoneBack and vary only across the flow, so
                    // each covers one strip of the object from the source.
                    ray2DPoints[i] = new Vector2(this._zoneBack.transform.position.x, pointMin.y + i * suggestedIntervalDivisionY);
                    break;
                case GasDir.UP:
                case GasDir.DOWN:
                    ray2DPoints[i] = new Vector2(pointMin.x + i * suggestedIntervalDivisionX, this._zoneBack.transform.position.y);
                    break;
            }
        }

        Vector2 rayDir = Vector2.right;
        float thisWindForce = this._windForce;
        switch (this._gasDirection)
        {
            case GasDir.RIGHT:
                rayDir = Vector2.right;
                // Force is per unit of the face exposed across the flow: height for horizontal
                // wind, width for vertical.
                thisWindForce *= lengthY;
                break;
            case GasDir.LEFT:
                rayDir = Vector2.left;
                thisWindForce *= lengthY;
                break;
            case GasDir.UP:
                rayDir = Vector2.up;
                thisWindForce *= lengthX;
                break;
            case GasDir.DOWN:
                rayDir = Vector2.down;
                thisWindForce *= lengthX;
                break;
        }

        int blockedRayCount = 0;  // 计数被遮挡的射线

        // 如果触发的是饰品
        if (other.CompareTag("Skin"))
        {
            // Skin-tagged objects get only _skinForceParameter of the force, 0.4 by default.
            thisWindForce *= this._skinForceParameter;
        }

        for (int index = 0; index < ray2DPoints.Length; index++)
        {
            // 向气流方向发射射线
            RaycastHit2D[] hits = Physics2D.RaycastAll(ray2DPoints[index], rayDir);

            // 检测射线碰撞到的物体
            for (int hitIndex = 0; hitIndex < hits.Length; hitIndex++)
            {
                if (this._drawDebugLine)
                {
                    Debug.DrawLine(ray2DPoints[index], hits[hitIndex].point, Color.red, 0.5f);
                }

                // 如果不是障碍物则检侧下一个点
                if (hits[hitIndex].collider.isTrigger
                    || hits[hitIndex].collider.CompareTag("Wind")
                    || hits[hitIndex].collider.CompareTag("MapBorder")
                    || hits[hitIndex].collider.CompareTag("Tip")
                    || hits[hitIndex].collider.CompareTag("EscapeDoor")
                    || hits[hitIndex].collider.CompareTag("Water")
                    || hits[hitIndex].collider.CompareTag("IsolationArea")
                    || hits[hitIndex].collider.CompareTag("Torch"))
                {
                    continue;
                }

                // 如果碰撞到触发物体的射线逐一检测
                if (hits[hitIndex].collider.gameObject == other.gameObject)
                {
                    blockedRayCount++;
                }

                break;
            }
        }

        // A ray that reaches a player keeps it in the wind zone; if none does, it leaves.
        if (blockedRayCount > 0)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                Prisoner player = other.transform.root.GetComponent<Prisoner>();
                player.EnterWindZone();
            }
        }
        else
        {
            if (other.gameObject.CompareTag("Player"))
            {
                Prisoner player = other.transform.root.GetComponent<Prisoner>();
                player.ExitWindZone();
            }
        }

        // Scales by the fraction of rays that reached the object: _windForce 10, exposed height 2
        // and 2 of 3 rays give 10 × 2 × 2/3 ≈ 13.3.
        thisWindForce *=  blockedRayCount / (float)this._detectRayCount;
        WindEffect(other.gameObject, rayDir, thisWindForce);

        return true;
    }

    protected override bool TakeEffect()
    {
        if (!base.TakeEffect())
        {
            return false;
        }

        // In accurate mode only the base cleanup and empty check run before true is returned.
        GameObject firstFlag = null;
        
        // 精确范围模式不执行后面的内容
        if (!this._accurateRange)
        {
            // 找出最开始的物体
            firstFlag = this._objects[0].gameObject;

            for (int i = 0; i < this._objects.Count; i++)
            {
                if (!this._objects[i])
                {
                    this._objects.Remove(this._objects[i]);
                    continue;
                }

                Vector3 newObjPos = firstFlag.transform.position;
                Vector3 nowObjPos = this._objects[i].transform.position;
                switch (this._gasDirection)
                {
                    case GasDir.RIGHT:
                        if (newObjPos.x > nowObjPos.x)
                        {
                            firstFlag = this._objects[i].gameObject;
                        }
                        break;
                    case GasDir.LEFT:
                        if (newObjPos.x < nowObjPos.x)
                        {
                            firstFlag = this._objects[i].gameObject;
                        }
                        break;
                    case GasDir.UP:
                        if (newObjPos.y > nowObjPos.y)
                        {
                            firstFlag = this._objects[i].gameObject;
                        }
                        break;
                    case GasDir.DOWN:
                        if (newObjPos.y < nowObjPos.y)
                        {
                            firstFlag = this._objects[i].gameObject;
                        }
                        break;
                }
            }

            // Only a Player or Corpse at the front is pushed, with the unscaled _windForce;
            // anything else in front stops the push.
            if (!firstFlag.CompareTag("Player") && !firstFlag.CompareTag("Corpse"))
            {
                return false;
            }

            WindEffect(firstFlag);
        }

        return true;
    }

    protected void WindEffect(GameObject effectObject)
    {
        Vector2 dir = Vector2.right;
        switch (this._gasDirection)
        {
            case GasDir.RIGHT:
                dir = Vector2.right;
                break;
            case GasDir.LEFT:
                dir = Vector2.left;
                break;
            case GasDir.UP:
                dir = Vector2.up;
                break;
            case GasDir.DOWN:
                dir = Vector2.down;
                break;
        }

        WindEffect(effectObject, dir, this._windForce);
    }

    protected void WindEffect(GameObject effectObject, Vector2 dir, float windForce)
    {
        if (effectObject.CompareTag("Player"))
        {
            // For horizontal wind a zero force takes the player out of the wind zone and a nonzero
            // one puts it in; vertical wind never changes that state, and a zero force on a player
            // skips the push entirely.
            if (windForce == 0)
            {
                if (this._gasDirection == GasDir.LEFT || this._gasDirection == GasDir.RIGHT)
                {
                    effectObject.transform.root.GetComponent<Prisoner>().ExitWindZone();
                }

                return;
            }
            else
            {
                if (this._gasDirection == GasDir.LEFT || this._gasDirection == GasDir.RIGHT)
                {
                    effectObject.transform.root.GetComponent<Prisoner>().EnterWindZone();
                }
            }
        }

        Rigidbody2D rgObj = new Rigidbody2D();
        // Corpses are pushed through their own Rigidbody2D, anything else through the one on its
        // root.
        if (effectObject.CompareTag("Corpse"))
        {
            rgObj = effectObject.GetComponent<Rigidbody2D>();
        }
        else
        {
            rgObj = effectObject.transform.root.GetComponent<Rigidbody2D>();
        }

        Vector2 objSpeed = rgObj.velocity;
        // 是否开启速度限制
        if (this._limitSpeed)
        {
            // The cap checks only the speed along the flow axis and uses its absolute value; at or
            // above _maxSpeed no force is added this step, whichever way the object moves.
            switch (this._gasDirection)
            {
                case GasDir.RIGHT:
                case GasDir.LEFT:
                    if (Mathf.Abs(objSpeed.x) >= this._maxSpeed)
                    {
                        return;
                    }
                    break;
                case GasDir.UP:
                case GasDir.DOWN:
                    if (Mathf.Abs(objSpeed.y) >= this._maxSpeed)
                    {
                        return;
                    }
                    break;
            }
        }

        dir = dir.normalized;
        Vector2 dirForce = dir * windForce;

        rgObj.AddForce(dirForce, ForceMode2D.Force);
    }

    /// <summary>
    /// Left empty so the base Awake and per-frame calls leave _zoneRange's scale unchanged.
    /// </summary>
    protected override void InitRange()
    {

    }
    protected override void ChangeRange()
    {

    }
}
