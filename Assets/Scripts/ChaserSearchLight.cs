/*
 * Steers a light toward the current Prisoner, or toward the StartDoor when none exists, easing
 * each axis with SmoothDamp every physics step and halting within 0.1 units of the target.
 */
using UnityEngine;

public class ChaserSearchLight : TransformTimeLog
{
    private Prisoner _prisoner;

    [SerializeField]
    private float _smoothTime = 0.3f;

    protected override void Awake()
    {
        base.Awake();
    }

    private void FixedUpdate()
    {
        if (_isLoad)
        {
            return;
        }

        // The prisoner is looked up lazily, so a light placed before the prisoner spawns finds it
        // on a later step.
        if (!_prisoner && FindObjectOfType<Prisoner>())
        {
            _prisoner = FindObjectOfType<Prisoner>();
        }

        Vector2 curVectorPos = transform.position;
        Vector2 tarVectorPos = new Vector2();
        Vector2 currentVelocity = _rigidbody2D.velocity;

        if (_prisoner)
        {
            tarVectorPos = _prisoner.transform.position;
        }
        else
        {
            tarVectorPos = StartDoor.GetInstance().transform.position;
        }

        if (Vector2.Distance(transform.position, tarVectorPos) <= 0.1f)
        {
            _rigidbody2D.velocity = Vector2.zero;
            return;
        }

        transform.position = new Vector2(
        Mathf.SmoothDamp(curVectorPos.x, tarVectorPos.x, ref currentVelocity.x, _smoothTime),
        Mathf.SmoothDamp(curVectorPos.y, tarVectorPos.y, ref currentVelocity.y, _smoothTime));
        // The rigidbody's velocity holds SmoothDamp's carried velocity, so writing it back keeps
        // the easing continuous from one step to the next.
        _rigidbody2D.velocity = currentVelocity;
    }
}
