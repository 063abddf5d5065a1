/*
 * Rewinds an object's transform and, when present, its Rigidbody2D. Each SaveTime pushes the
 * enabled properties (position with velocity, scale, euler angles with angular velocity, body
 * type), and each LoadTime pops and applies the newest entry. Velocities and body type are only
 * held while rewinding, when the body stays Static. They are applied on the first save afterwards.
 * The save flags must stay unchanged between saves and loads, or the lists fall out of step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物体的位置时间记录
/// </summary>
public class TransformTimeLog : BaseTimeLog
{
    [Header("时间记录配置")]
    [Tooltip("是否保存位置属性")]
    [SerializeField]
    protected bool _savePosition = true;
    [Tooltip("是否保存缩放属性")]
    [SerializeField]
    protected bool _saveScale;
    [Tooltip("是否保存旋转属性")]
    [SerializeField]
    protected bool _saveRotation;
    [Tooltip("是否保存刚体类型")]
    [SerializeField]
    protected bool _saveBodyType;
    [Tooltip("回溯到尽头是否需要销毁")]
    [SerializeField]
    protected bool _needDestroy;

    //保存的属性
    protected List<Vector3> _positionList = new List<Vector3>();
    protected List<Vector2> _velocityList = new List<Vector2>();
    protected List<float> _angularVelList = new List<float>();
    protected List<Vector3> _scaleList = new List<Vector3>();
    protected List<Vector3> _eulerAngleList = new List<Vector3>();
    protected List<RigidbodyType2D> _bodyTypeList = new List<RigidbodyType2D>();
    
    //组件
    protected Rigidbody2D _rigidbody2D;
    protected Collider2D _collider2D;

    //临时变量
    protected RigidbodyType2D _preBodyType;
    protected Vector2 _tempVel;
    protected float _tempAngularVel;
    protected RigidbodyType2D _tmpBodyType;



    public override void SaveTime()
    {
        base.SaveTime();
        if (_savePosition)
        {
            _positionList.Add(transform.position);
        }

        if (_rigidbody2D)
        {
            if (_savePosition)
            {
                _velocityList.Add(_rigidbody2D.velocity);
            }

            if (_saveRotation)
            {
                _angularVelList.Add(_rigidbody2D.angularVelocity);
            }
        }

        if (_saveScale)
        {
            _scaleList.Add(transform.localScale);
        }

        if (_saveRotation)
        {
            _eulerAngleList.Add(transform.eulerAngles);
        }
        
        if(_saveBodyType)
        {
            // There is no null check here, so _saveBodyType needs a Rigidbody2D on the object.
            _bodyTypeList.Add(_rigidbody2D.bodyType);
        }
    }

    public override bool LoadTime()
    {
        // History counts as empty only when all three transform lists are empty. With every save
        // flag off nothing is pushed, so the first LoadTime goes straight to EmptyEvent.
        if(_positionList.Count == 0 && _scaleList.Count == 0 && _eulerAngleList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        base.LoadTime();

        if(_savePosition)
        {
            transform.position = _positionList[_positionList.Count - 1];
            _positionList.RemoveAt(_positionList.Count - 1);
            if (_rigidbody2D)
            {
                // Velocity is kept, not applied, because the body is Static while rewinding.
                _tempVel = _velocityList[_velocityList.Count - 1];
                _velocityList.RemoveAt(_velocityList.Count - 1);
            }
                
        }

        if (_saveScale)
        {
            transform.localScale = _scaleList[_scaleList.Count - 1];
            _scaleList.RemoveAt(_scaleList.Count - 1);
        }

        if (_saveRotation)
        {
            transform.eulerAngles = _eulerAngleList[_eulerAngleList.Count - 1];
            _eulerAngleList.RemoveAt(_eulerAngleList.Count - 1);

            if (_rigidbody2D)
            {
                _tempAngularVel = _angularVelList[_angularVelList.Count - 1];
                _angularVelList.RemoveAt(_angularVelList.Count - 1);
            }
        }

        if(_saveBodyType)
        {
            _tmpBodyType = _bodyTypeList[_bodyTypeList.Count - 1];
            _bodyTypeList.RemoveAt(_bodyTypeList.Count - 1);
        }    
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        if(_rigidbody2D)
        {
            // With _saveBodyType, the last popped type is used; otherwise the type from before
            // rewinding is used, so a Dynamic body frozen to Static comes back Dynamic.
            if(_saveBodyType)
            {
                _rigidbody2D.bodyType = _tmpBodyType;
            }else
            {
                _rigidbody2D.bodyType = _preBodyType;
            }
            // Only a Dynamic body gets the held velocities back.
            if (_rigidbody2D.bodyType == RigidbodyType2D.Dynamic)
            {
                if (_savePosition)
                {
                    _rigidbody2D.velocity = _tempVel;
                }

                if (_saveRotation)
                {
                    _rigidbody2D.angularVelocity = _tempAngularVel;
                }
            }
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        if(_rigidbody2D)
        {
            _preBodyType = _rigidbody2D.bodyType;
            // Static stops physics from moving the body between restored positions.
            _rigidbody2D.bodyType = RigidbodyType2D.Static;
        }
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
        if(_needDestroy)
        {
            //销毁自身
            Destroy(gameObject);
        }
    }

    protected override void InitComponent()
    {
        // _rigidbody2D may be null; the rest of the class checks it before use, except when saving
        // the body type.
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _collider2D = GetComponent<Collider2D>();
    }
}
