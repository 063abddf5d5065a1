/*
 * Records the snowball's world position, Euler angles, integer diameter, and linear and angular
 * velocity on each SaveTime. LoadTime pops all five lists and applies the transform and diameter
 * directly, keeping the velocities for later. SaveToLoadEvent makes the body Kinematic and
 * disables the collider, so the snowball neither falls nor collides while it steps back.
 * LoadToSaveEvent reverses that and hands the held velocities back to the rigidbody, so it relies
 * on LoadTime having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnowballTimeLog : BaseTimeLog
{
    [Header("组件配置")]

    [SerializeField] private SnowBall _snowball;

    private List<Vector3> _positionList = new List<Vector3>();
    private List<Vector3> _eulerAngleList = new List<Vector3>();
    /// <summary>
    /// Diameters are integers and are compared exactly before the snowball is redrawn.
    /// </summary>
    private List<int> _diameterList = new List<int>();

    private List<Vector2> _velocityList = new List<Vector2>();
    private List<float> _angularVelocityList = new List<float>();

    /// <summary>
    /// Popped in LoadTime and applied only once the body is Dynamic again.
    /// </summary>
    private Vector2 _tempVelocity;
    private float _tempAngularVelocity;

    public override void SaveTime()
    {
        base.SaveTime();

        // World position and angles are stored, so the restore does not depend on the snowball's
        // parent.
        _positionList.Add(transform.position);
       
        _eulerAngleList.Add(transform.eulerAngles);
       
        _diameterList.Add(_snowball.diameter);
       
        _velocityList.Add(_snowball.rigidbody2D.velocity);
       
        _angularVelocityList.Add(_snowball.rigidbody2D.angularVelocity);

    }

    public override bool LoadTime()
    {
        // Empty history returns false without calling EmptyEvent, and leaves the snowball
        // untouched.
        if (_positionList.Count == 0)
        {
            return false;
        }
        
        base.LoadTime();

        transform.position = _positionList[_positionList.Count - 1];
        _positionList.RemoveAt(_positionList.Count - 1);
        
        transform.eulerAngles = _eulerAngleList[_eulerAngleList.Count - 1];
        _eulerAngleList.RemoveAt(_eulerAngleList.Count - 1);
        // Example: saved 4, current 6, so the diameter becomes 4 and DrawCircle and AdjustCollider
        // run. If the saved value equals the current one, both are skipped. The entry is popped
        // either way.
        if (_snowball.diameter != _diameterList[_diameterList.Count - 1])
        {
            _snowball.diameter = _diameterList[_diameterList.Count - 1];
            _snowball.DrawCircle();
            _snowball.AdjustCollider();
        }
        _diameterList.RemoveAt(_diameterList.Count - 1);
        
        _tempVelocity = _velocityList[_velocityList.Count - 1];
        _velocityList.RemoveAt(_velocityList.Count - 1);
        
        _tempAngularVelocity = _angularVelocityList[_angularVelocityList.Count - 1];
        _angularVelocityList.RemoveAt(_angularVelocityList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        // The body becomes Dynamic before the velocities are assigned, so physics carries on with
        // the saved motion.
        _snowball.rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        _snowball.collider2D.enabled = true;
        _snowball.rigidbody2D.velocity = _tempVelocity;
        _snowball.rigidbody2D.angularVelocity = _tempAngularVelocity;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _snowball.rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        _snowball.collider2D.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }

    /// <summary>
    /// Only defers to the base class; no components of its own are set up here.
    /// </summary>
    protected override void InitComponent()
    {
        base.InitComponent();
    }
}
