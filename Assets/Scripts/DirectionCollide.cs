/*
 * One side of a running corpse's direction detector. When a solid collider other than its own
 * corpse enters the trigger, it finds that body's rigidbody and reports it to the corpse method
 * for its configured side. Players give the root's rigidbody, corpses their own, and anything else
 * null.
 */
using UnityEngine;

public class DirectionCollide : MonoBehaviour
{
    enum Direction { UP, DOWN, FRONT, BACK }
    [SerializeField]
    Direction _direction;

    Corpse _corpse;

    /// <summary>
    /// Must run before any trigger event, since OnTriggerEnter2D reads _corpse without a null
    /// check.
    /// </summary>
    public void Init(Corpse corpse)
    {
        _corpse = corpse;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.isTrigger == false && collider.gameObject != _corpse.gameObject)
        {
            Rigidbody2D rigidbody = null;
            if (collider.CompareTag("Player"))
            {
                rigidbody = collider.transform.root.GetComponent<Rigidbody2D>();
            }
            else if (collider.CompareTag("Corpse"))
            {
                rigidbody = collider.GetComponent<Rigidbody2D>();
            }

            switch (_direction)
            {
                case Direction.FRONT:
                    _corpse.CollideFront(rigidbody);
                    break;
                case Direction.BACK:
                    _corpse.CollideBack(rigidbody);
                    break;
                case Direction.UP:
                    _corpse.CollideUp(rigidbody);
                    break;
                case Direction.DOWN:
                    _corpse.CollideDown(rigidbody);
                    break;
                default:
                    break;
            }

        }
    }
}
