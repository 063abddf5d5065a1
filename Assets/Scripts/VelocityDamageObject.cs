/*
 * Kills a Prisoner on contact when this body was moving fast enough. Each FixedUpdate stores the
 * rigidbody's linear and angular velocity. Collision enter and stay compare these stored values
 * against the two thresholds, and meeting either one calls DieFallen on a Prisoner found at the
 * other object's root.
 */
using UnityEngine;

/// <summary>
/// 伤害判定
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class VelocityDamageObject : MonoBehaviour
{
    [SerializeField]
    private float _damageVelocity;
    [SerializeField]
    private float _damageAngularVelocity;

    private Rigidbody2D _rigidbody2D;

    private Vector2 _vel;
    private float _angularVel;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        CommonFixedUpdate();
    }

    private void CommonFixedUpdate()
    {
        // Stored before the physics step, so a collision is judged on the speed going into the
        // contact rather than the speed after it.
        _vel = _rigidbody2D.velocity;
        _angularVel = _rigidbody2D.angularVelocity;
    }

    void OnCollisionEnter2D(Collision2D collision2D)
    {
        CommonCollisionEnter(collision2D);
    }

    void OnCollisionStay2D(Collision2D collision2D)
    {
        CommonCollisionEnter(collision2D);
    }

    private void CommonCollisionEnter(Collision2D collision2D)
    {
        // Either threshold is enough: _damageVelocity 8 and a speed of 9 kill even with no
        // rotation. A threshold left at 0 passes on every contact.
        if (_vel.magnitude >= _damageVelocity
            || Mathf.Abs(_angularVel) >= _damageAngularVelocity)
        {
            Debug.Log("_vel.magnitude >= _damageVelocity:   " + (_vel.magnitude >= _damageVelocity));
            Debug.Log(_vel.magnitude);
            Debug.Log(_damageVelocity);
            Debug.Log("_angularVel >= _damageAngularVelocity:   " + (Mathf.Abs(_angularVel) >= _damageAngularVelocity));
            Debug.Log(_angularVel);
            Debug.Log(_damageAngularVelocity);

            Prisoner prisoner = collision2D.transform.root.GetComponent<Prisoner>();
            // Objects without a Prisoner on their root are ignored.
            if (prisoner)
            {
                prisoner.DieFallen();
            }
        }
    }
}
