/*
 * Relays trigger contacts from one sensor collider to its subscribers. The side chosen in the
 * inspector decides which of the four events fires, and each instance raises only that one. It
 * fires on enter and again on every stay frame, so subscribers get repeated calls while contact
 * lasts and must tolerate duplicates.
 */
using UnityEngine;

public class SnailCollision : MonoBehaviour 
{
    public delegate void CollisionDelegate(Collider2D collider2D);

    private enum CollisionType
    {
        UP,
        DOWN, 
        FRONT,
        BACK
    }

    [SerializeField]
    private CollisionType _collisionType;

    public event CollisionDelegate UpCollideEvent;

    public event CollisionDelegate DownCollideEvent;

    public event CollisionDelegate FrontCollideEvent;

    public event CollisionDelegate BackCollideEvent;

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        CommonTriggerEnter(collider2D);
    }

    private void OnTriggerStay2D(Collider2D collider2D)
    {
        CommonTriggerEnter(collider2D);
    }

    private void CommonTriggerEnter(Collider2D collider2D)
    {
        // Other trigger colliders are dropped here, so every event handler only ever receives
        // solid colliders.
        if (collider2D.isTrigger)
        {
            return;
        }

        // An event with no subscribers is skipped by the null check, so unwired sides cost
        // nothing.
        switch (_collisionType)
        {
            case CollisionType.UP:
                if (UpCollideEvent != null)
                {
                    UpCollideEvent(collider2D);
                }
                break;

            case CollisionType.DOWN:
                if (DownCollideEvent != null)
                {
                    DownCollideEvent(collider2D);
                }
                break;

            case CollisionType.FRONT:
                if (FrontCollideEvent != null)
                {
                    FrontCollideEvent(collider2D);
                }
                break;

            case CollisionType.BACK:
                if (BackCollideEvent != null)
                {
                    BackCollideEvent(collider2D);
                }
                break;
        }
    }
}
