/*
 * Slides the wall back and forth along x within _distance of its start, and pins any player corpse
 * that touches it to the wall.
 */
using UnityEngine;

public class SpikeWall : MonoBehaviour
{
    float _startX; // 起始X坐标
    
    [SerializeField]
    float _speed = -0.2f; // 会滑动的速度
    
    [SerializeField]
    float _distance = 3f; // 滑动距离
    
    // Start is called before the first frame update
    void Start()
    {
        _startX = transform.position.x;
        GetComponent<Rigidbody2D>().velocity += new Vector2(_speed * Time.fixedDeltaTime, 0);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Corpse corpse = other.transform.parent.GetComponent<Prisoner>().DieWithWeapon();
            if (!corpse)
            {
                return;
            }

            FrictionJoint2D joint2D = gameObject.AddComponent<FrictionJoint2D>(); // 连接尸体的关节
            Rigidbody2D rigidbody2D = corpse.GetComponent<Rigidbody2D>();
            // The corpse becomes a child of the wall so it moves with it, with its X position and
            // rotation frozen.
            corpse.transform.parent = gameObject.transform;
            joint2D.connectedBody = rigidbody2D;
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX; // 冻结X轴位移
            rigidbody2D.freezeRotation = true;
            joint2D.maxForce = 80; //最大阻力 
            joint2D.maxTorque = 10000;
        }
    }
    
    private void FixedUpdate()
    {
        // Each fixed step adds _speed times the step length, so the wall moves _speed units per
        // second.
        transform.position += new Vector3(_speed * Time.fixedDeltaTime, 0, 0);
        float distnace = transform.position.x - _startX;
        if (Mathf.Abs(distnace) >= _distance)
        {
            // An overshoot is clamped just inside the limit before the direction reverses. For
            // example, starting at x = 5 with distance 3 and moving left, reaching 1.996 snaps to
            // 2.001 and the speed turns positive.
            float clampedX = transform.position.x > _startX ? (_startX + _distance - 0.001f) : (_startX - _distance + 0.001f);
            transform.position = new Vector2(clampedX, transform.position.y);
            _speed *= -1;
            GetComponent<Rigidbody2D>().velocity = new Vector2(_speed * Time.fixedDeltaTime, 0);
        }
    }

    
}
