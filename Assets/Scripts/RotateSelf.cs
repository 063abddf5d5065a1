/*
 * Spins the object about z at _rotateSpeed degrees per second on each physics step, pausing while
 * the inherited _isLoad flag is set.
 */
using UnityEngine;

public class RotateSelf : TransformTimeLog
{
    [Tooltip("旋转速度")]
    [SerializeField]
    private float _rotateSpeed;

    protected void FixedUpdate()
    {
        if(_isLoad)
        {
            return;
        }

        // In FixedUpdate, Time.deltaTime returns the fixed timestep, so the rate does not depend
        // on frame rate.
        transform.eulerAngles += new Vector3(0, 0, _rotateSpeed * Time.deltaTime);
    }
}
