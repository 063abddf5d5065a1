/*
 * A trigger zone pushes Wood objects and qualifying Corpse objects in one fixed direction.
 * Depending on _postType, it either sets their velocity or adds force. Both trigger enter and stay
 * apply the push, so it repeats on every physics step that an object remains inside. CheckCanDrift
 * decides which objects may drift. Separately, every FixedUpdate raises _flowEvent, which Awake
 * wires to AudioSystem's Play with this object and the FLOW event type.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flow : MonoBehaviour
{
    private enum PostType
    {
        FORCE,
        VELOCITY
    }

    private enum Direction
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    [SerializeField]
    [Tooltip("力驱动还是速度驱动")]
    private PostType _postType;
    [SerializeField]
    [Tooltip("漂流方向")]
    private Direction _driftDirection = Direction.RIGHT;
    [SerializeField]
    [Tooltip("流动速度")]
    [Range(0, 100)]
    private float _speed = 5;
    [SerializeField]
    [Tooltip("流动力")]
    [Range(0, 100)]
    private float _force = 5;

    /// <summary>
    /// Its only subscriber is added in InitEvent, and FixedUpdate invokes it directly, so Awake
    /// must have run before the first physics step.
    /// </summary>
    private event EventBase.EventDelegate _flowEvent;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        _flowEvent += AudioSystem.GetInstance().Play;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        switch (_postType)
        {
            case PostType.FORCE:
                DriftForce(coll);
                break;
            case PostType.VELOCITY:
                DriftVelocity(coll);
                break;
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        switch (_postType)
        {
            case PostType.FORCE:
                DriftForce(coll);
                break;
            case PostType.VELOCITY:
                DriftVelocity(coll);
                break;
        }
    }

    private void FixedUpdate()
    {
        // Raised on every fixed step, whether or not anything is inside the trigger.
        _flowEvent(gameObject, EventBase.EventType.FLOW);
    }

    private void DriftVelocity(Collider2D coll)
    {
        if (!CheckCanDrift(coll))
        {
            return;
        }

        // Keeps the perpendicular component and sets the drift axis to plus or minus _speed. It
        // returns early when the object already moves at least that fast in the flow direction, so
        // faster objects are not slowed: RIGHT with _speed 5 turns velocity (2, -1) into (5, -1)
        // and leaves (7, -1) unchanged.
        Vector2 vel = new Vector2();
        // Assumes the drifting object carries a Rigidbody2D.
        Vector2 originVel = coll.GetComponent<Rigidbody2D>().velocity;
        switch (_driftDirection)
        {
            case Direction.UP:
                if (originVel.y >= _speed)
                {
                    return;
                }

                vel = new Vector2(originVel.x, _speed);
                break;
            case Direction.DOWN:
                if (originVel.y <= -_speed)
                {
                    return;
                }

                vel = new Vector2(originVel.x, -_speed);
                break;
            case Direction.LEFT:
                if (originVel.x <= -_speed)
                {
                    return;
                }

                vel = new Vector2(-_speed, originVel.y);
                break;
            case Direction.RIGHT:
                if (originVel.x >= _speed)
                {
                    return;
                }

                vel = new Vector2(_speed, originVel.y);
                break;

        }
        coll.GetComponent<Rigidbody2D>().velocity = vel;
    }

    private void DriftForce(Collider2D coll)
    {
        if (!CheckCanDrift(coll))
        {
            return;
        }

        Rigidbody2D rb = coll.GetComponent<Rigidbody2D>();
        Vector2 force = new Vector2();
        switch (_driftDirection)
        {
            case Direction.UP:
                // Uses absolute speed, so force stops once speed on that axis reaches _speed in
                // either direction. For example, RIGHT with _speed 5 gives no force at x velocity
                // -6 and (_force, 0) at x velocity 3.
                if (Mathf.Abs(rb.velocity.y) >= _speed)
                {
                    force = Vector2.zero;
                }
                else
                {
                    force = new Vector2(0, _force);
                }

                break;
            case Direction.DOWN:
                if (Mathf.Abs(rb.velocity.y) >= _speed)
                {
                    force = Vector2.zero;
                }
                else
                {
                    force = new Vector2(0, -_force);
                }

                break;
            case Direction.LEFT:
                if (Mathf.Abs(rb.velocity.x) >= _speed)
                {
                    force = Vector2.zero;
                }
                else
                {
                    force = new Vector2(-_force, 0);
                }

                break;
            case Direction.RIGHT:
                if (Mathf.Abs(rb.velocity.x) >= _speed)
                {
                    force = Vector2.zero;
                }
                else
                {
                    force = new Vector2(_force, 0);
                }

                break;

        }
        // A zero vector when capped; added in the default force mode, so the effect depends on the
        // body's mass.
        rb.AddForce(force);
    }

    private bool CheckCanDrift(Collider2D coll)
    {
        // Wood always drifts. Any other object must be tagged Corpse, must not be in HIGH
        // friction, and must have no contact whose collider bottom lies above this corpse's top
        // edge, meaning nothing rests on it.
        if(coll.gameObject.CompareTag("Wood"))
        {
            return true;
        }

        if(!coll.gameObject.CompareTag("Corpse"))
        {
            return false;
        }

        // Any Corpse-tagged object must carry a Corpse component.
        if(coll.gameObject.GetComponent<Corpse>().GetFrictionState() == PMSetting.FrictionState.HIGH)
        {
            return false;
        }

        var contactList = coll.gameObject.GetComponent<Corpse>().Get_contactGameObjects();
        for(int i = 0; i < contactList.Count; i++)
        {
            // Contacts without a Collider2D are skipped and cannot block drifting.
            if(contactList[i].GetComponent<Collider2D>())
            {
                if(contactList[i].GetComponent<Collider2D>().bounds.min.y > coll.bounds.max.y)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
