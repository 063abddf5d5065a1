/*
 * Pushes wood and corpse bodies inside its trigger along one configured direction, either by
 * setting their velocity or by adding force, until they reach the configured speed in that
 * direction. Trigger enter and trigger stay run the same drift, so the push repeats every physics
 * step while a body stays inside. Eligibility is checked first: wood always drifts, while a corpse
 * drifts unless its friction state is high or a contact object lies fully above it. Every
 * FixedUpdate also sends a flow event to the audio system, which is subscribed in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 尸体漂流器
/// </summary>
public class DeadBodyPostman : MonoBehaviour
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

    [SerializeField, Tooltip("力驱动还是速度驱动")] private PostType _postType;

    /// <summary>
    /// 漂流方向
    /// </summary>
    [SerializeField, Tooltip("漂流方向")] private Direction _driftDirection = Direction.RIGHT;

    /// <summary>
    /// 左右移动流动速度
    /// </summary>
    [SerializeField, Tooltip("流动速度"), Range(0, 10)]
    private float _speed = 5;

    /// <summary>
    /// 漂流力
    /// </summary>
    [SerializeField, Tooltip("流动力"), Range(0, 100)]
    private float _force = 5;
    /// <summary>
    /// This is subscribed in Awake, before FixedUpdate first invokes it.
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
        // As a result, each physics step calls Play with this object and the FLOW event type.
        _flowEvent += AudioSystem.GetInstance().Play;
    }

    private void OnTriggerEnter2D(Collider2D coll)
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

    /// <summary>
    /// Runs the drift again every step the body stays inside, so the push continues after other
    /// forces slow the body.
    /// </summary>
    private void OnTriggerStay2D(Collider2D coll)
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

    void FixedUpdate()
    {
        // This event is raised every physics step, whether or not anything is inside the trigger.
        _flowEvent(gameObject, EventBase.EventType.FLOW);
    }

    /// <summary>
    /// 速度流动
    /// </summary>
    void DriftVelocity(Collider2D coll)
    {
        if (!CheckCanDrift(coll))
        {
            return;
        }

        Vector2 newSpeed = new Vector2();
        // The body is expected to carry a Rigidbody2D, which is fetched here and again on write.
        Vector2 curSpeed = coll.GetComponent<Rigidbody2D>().velocity;
        // The early returns leave a body that is already at or past the target speed untouched.
        // This method only raises speed toward the target and never slows a faster body. For
        // example, with speed 5 and RIGHT, a velocity of (2, -1) becomes (5, -1), while (7, 0) is
        // left as it is.
        switch (_driftDirection)
        {
            case Direction.UP:
                if (curSpeed.y >= _speed)
                {
                    return;
                }

                // Only the drift axis is replaced; the other velocity component is kept.
                newSpeed = new Vector2(curSpeed.x, _speed);
                break;
            case Direction.DOWN:
                if (curSpeed.y <= -_speed)
                {
                    return;
                }

                newSpeed = new Vector2(curSpeed.x, -_speed);
                break;
            case Direction.LEFT:
                if (curSpeed.x <= -_speed)
                {
                    return;
                }

                newSpeed = new Vector2(-_speed, curSpeed.y);
                break;
            case Direction.RIGHT:
                if (curSpeed.x >= _speed)
                {
                    return;
                }

                newSpeed = new Vector2(_speed, curSpeed.y);
                break;
        }

        coll.GetComponent<Rigidbody2D>().velocity = newSpeed;
    }

    /// <summary>
    /// 力流动
    /// </summary>
    void DriftForce(Collider2D coll)
    {
        if (!CheckCanDrift(coll))
        {
            return;
        }

        Rigidbody2D rigidbody2D = coll.GetComponent<Rigidbody2D>();
        Vector2 addForce = new Vector2();
        // Force is added only while the body is below _speed along the drift axis. One step can
        // overshoot the speed, and after that no force is added until the body drops back. For
        // example, with force 5 and RIGHT, a velocity.x of 3 adds (5, 0), while 6 adds zero.
        switch (_driftDirection)
        {
            case Direction.UP:
                if (rigidbody2D.velocity.y >= _speed)
                {
                    addForce = Vector2.zero;
                }
                else
                {
                    addForce = new Vector2(0, _force);
                }

                break;
            case Direction.DOWN:
                if (rigidbody2D.velocity.y <= -_speed)
                {
                    addForce = Vector2.zero;
                }
                else
                {
                    addForce = new Vector2(0, -_force);
                }

                break;
            case Direction.LEFT:
                if (rigidbody2D.velocity.x <= -_speed)
                {
                    addForce = Vector2.zero;
                }
                else
                {
                    addForce = new Vector2(-_force, 0);
                }

                break;
            case Direction.RIGHT:
                if (rigidbody2D.velocity.x >= _speed)
                {
                    addForce = Vector2.zero;
                }
                else
                {
                    addForce = new Vector2(_force, 0);
                }

                break;
        }

        // Uses the default force mode, so the change in velocity each step depends on the body's
        // mass.
        rigidbody2D.AddForce(addForce);
    }

    /// <summary>
    /// 检查目标是否可以被流动
    /// </summary>
    private bool CheckCanDrift(Collider2D coll)
    {
        // Wood drifts with no further checks.
        if (coll.gameObject.CompareTag("Wood"))
        {
            return true;
        }

        if (coll.gameObject.CompareTag("Corpse"))
        {
            // A corpse with high friction stays in place.
            if (coll.gameObject.GetComponent<Corpse>().GetFrictionState() == PMSetting.FrictionState.HIGH)
            {
                return false;
            }

            // The corpse is held back if any contact object's collider has its bottom above the
            // corpse's top. Contacts without a Collider2D are skipped.
            List<GameObject> gos = coll.gameObject.GetComponent<Corpse>().Get_contactGameObjects();
            for (int i = 0; i < gos.Count; i++)
            {
                if (gos[i].GetComponent<Collider2D>())
                {
                    if (gos[i].GetComponent<Collider2D>().bounds.min.y > coll.bounds.max.y)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // Any other tag never drifts.
        return false;
    }
}
