/*
 * Base gas zone that tracks overlapping colliders and shortens its visible range so it stops at
 * the first object in its path. Awake fixes the flow direction from the z rotation, measures the
 * full length between _zoneBack and _zoneFront, and lets InitRange cast a ray to size the zone
 * before any trigger fires. Trigger callbacks keep _objects free of duplicates, and every frame
 * and physics step ChangeRange rescales _zoneRange to the distance of the most upstream tracked
 * object. Subclasses apply their effect through the two TakeEffect overloads.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gas : MonoBehaviour
{
    [Header("其他配置")]
    [SerializeField]
    protected GameObject _zoneBack;
    [SerializeField]
    protected GameObject _zoneFront;
    [SerializeField]
    [Tooltip("气场范围")]
    protected GameObject _zoneRange;
    [SerializeField]
    [Tooltip("开启后物体将只能阻挡一条直线的风力而非全部阻挡")]
    protected bool _accurateRange;

    protected GasDir _gasDirection;
    protected float _zoneLength;
    [SerializeField]
    [Tooltip("检测物体受风范围的射线数量")]
    protected int _detectRayCount = 3;

    protected List<Collider2D> _objects = new List<Collider2D>();

    protected enum GasDir
    {
        RIGHT,
        LEFT,
        UP,
        DOWN,
    }

    protected virtual void Awake()
    {
        // Only rotations that round to 0, 90, 180 or 270 set a direction; any other angle leaves
        // the enum default, RIGHT. For example z = 269.6 rounds to 270 and gives DOWN.
        if (Mathf.RoundToInt(this.transform.eulerAngles.z) == 270)
        {
            this._gasDirection = GasDir.DOWN;
        }
        else if (Mathf.RoundToInt(this.transform.eulerAngles.z) == 90)
        {
            this._gasDirection = GasDir.UP;
        }
        else if (Mathf.RoundToInt(this.transform.eulerAngles.z) == 0)
        {
            this._gasDirection = GasDir.RIGHT;
        }
        else if (Mathf.RoundToInt(this.transform.eulerAngles.z) == 180)
        {
            this._gasDirection = GasDir.LEFT;
        }

        // Full zone length, the divisor of every range ratio, so _zoneBack and _zoneFront must sit
        // at different positions.
        this._zoneLength = Vector2.Distance(this._zoneBack.transform.position, this._zoneFront.transform.position);

        InitRange();
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (!this._objects.Contains(other))
        {
            this._objects.Add(other);
        }
    }

    /// <summary>
    /// Adding on stay as well puts back a collider that was dropped from the list while still
    /// inside the trigger.
    /// </summary>
    protected virtual void OnTriggerStay2D(Collider2D other)
    {
        if (!this._objects.Contains(other))
        {
            this._objects.Add(other);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        if (this._objects.Contains(other))
        {
            this._objects.Remove(other);
        }
    }

    /// <summary>
    /// Tag filter shared by subclasses: colliders with these tags pass through the gas and give
    /// false, anything else gives true.
    /// </summary>
    protected virtual bool TakeEffect(Collider2D collider)
    {
        if (collider.CompareTag("Wind")
            || collider.CompareTag("MapBorder")
            || collider.CompareTag("Tip")
            || collider.CompareTag("EscapeDoor")
            || collider.CompareTag("Water")
            || collider.CompareTag("IsolationArea")
            || collider.CompareTag("Torch"))
        {
            return false;
        }

        return true;
    }

    protected virtual bool TakeEffect()
    {
        // Unity's overloaded bool treats destroyed colliders as false, so they are dropped before
        // the empty check.
        this._objects.RemoveAll(item => !item);
        if (this._objects.Count == 0)
        {
            return false;
        }

        return true;
    }

    protected virtual void FixedUpdate()
    {
        ChangeRange();
    }

    protected virtual void Update()
    {
        ChangeRange();
    }

    protected virtual void InitRange()
    {
        Vector3 rayDir = (this._zoneFront.transform.position - this._zoneBack.transform.position).normalized;
        RaycastHit2D[] hits = Physics2D.RaycastAll(this._zoneBack.transform.position, rayDir);

        if (hits.Length == 0)
        {
            return;
        }

        RaycastHit2D hit = new RaycastHit2D();
        // Skips the gas's own helpers and other pass-through tags and takes the first remaining
        // entry of the returned hits; the default RaycastHit2D has no collider and tests false
        // when none qualifies.
        for (int i = 0; i < hits.Length; i++)
        {
            if (!hits[i].collider.CompareTag("Wind")
                && !hits[i].collider.CompareTag("MapBorder")
                && !hits[i].collider.CompareTag("Tip")
                && !hits[i].collider.CompareTag("EscapeDoor"))
            {
                hit = hits[i];
                break;
            }
        }

        if (!hit)
        {
            return;
        }

        // Distance is measured to the hit object's transform, not the hit point; an object inside
        // the zone is also seeded into _objects so the range holds before its trigger events
        // arrive.
        float goalLength = Vector2.Distance(hit.collider.gameObject.transform.position, this._zoneBack.transform.position);
        if (goalLength < this._zoneLength)
        {
            this._objects.Add(hit.collider);
        }

        SetRange(goalLength / this._zoneLength);
    }

    protected virtual void ChangeRange()
    {
        if (this._accurateRange)
        {
            return;
        }

        this._objects.RemoveAll(item => !item);
        if (this._objects.Count == 0)
        {
            SetRange(1);
            return;
        }

        GameObject firstFlag = this._objects[0].gameObject;

        for (int i = 0; i < this._objects.Count; i++)
        {
            if (!this._objects[i])
            {
                this._objects.Remove(this._objects[i]);
                return;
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

        // Only the distance along the flow counts: with RIGHT, back at (0,0), an object at (3,2)
        // and a zone length of 6, the point is (0,2) and the scale 3/6 = 0.5.
        Vector3 sameDirPoint = new Vector3();
        switch (this._gasDirection)
        {
            case GasDir.RIGHT:
            case GasDir.LEFT:
                sameDirPoint = new Vector3(this._zoneBack.transform.position.x, firstFlag.transform.position.y);
                break;
            case GasDir.UP:
            case GasDir.DOWN:
                sameDirPoint = new Vector3(firstFlag.transform.position.x, this._zoneBack.transform.position.y);
                break;
        }
        
        float goalLength = Vector2.Distance(firstFlag.gameObject.transform.position, sameDirPoint);

        SetRange(goalLength / this._zoneLength);
    }

    private void SetRange(float size)
    {
        // Ratios above 1 are clamped, so an object beyond _zoneFront shows the full zone.
        if (size > 1)
        {
            size = 1;
        }

        this._zoneRange.transform.localScale = new Vector3(1, size, 1);
    }
}
