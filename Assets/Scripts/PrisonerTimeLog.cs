/*
 * Records the prisoner's physical and gameplay state on each SaveTime: transform, velocities,
 * state-machine state, control flag, parent, friction, rigidbody settings, and oxygen and torch
 * data when those objects exist. LoadTime forces the body kinematic and applies most values
 * immediately. It holds velocity, friction and body type in temp fields, which LoadToSaveEvent
 * applies when loading ends. SaveToLoadEvent freezes the prisoner by disabling its
 * PrisonerRayListener, making the body Kinematic and setting friction to NONE. When the history
 * runs out, EmptyEvent detaches the AudioListener, clears the camera targets and destroys the
 * prisoner's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (Prisoner))]
public class PrisonerTimeLog : BaseTimeLog
{
    [Header("组件配置")]

    [SerializeField] protected Prisoner _prisoner;
    
    protected List<Vector3> _positionList = new List<Vector3>();
    protected List<Vector3> _scaleList = new List<Vector3>();
    protected List<Vector2> _velocityList = new List<Vector2>();
    protected List<Vector2> _preVelList = new List<Vector2>();
    protected List<StateManager.PrisonerStateEnum> _prisonerStateList = new List<StateManager.PrisonerStateEnum>();
    protected List<PrisonerFrictionManager.FrictionState> _frictionStatesList = new List<PrisonerFrictionManager.FrictionState>();
    /// <summary>
    /// _oxygenList and _oxygenBarScaleList receive entries only when the prisoner has an oxygen
    /// bar, so they can be shorter than the other lists.
    /// </summary>
    protected List<float> _oxygenList = new List<float>();

    protected List<Vector3> _oxygenBarScaleList = new List<Vector3>();

    protected List<RigidbodyType2D> _rigidbodyTypeList = new List<RigidbodyType2D>();
    protected List<RigidbodyConstraints2D> _constraints2DList = new List<RigidbodyConstraints2D>();

    /// <summary>
    /// Filled only when myTorch is set, so its length can also differ from the others.
    /// </summary>
    protected List<bool> _myTorchEnableList = new List<bool>();

    protected List<bool> _controlEnableList = new List<bool>();

    /// <summary>
    /// Stores the parent Transform itself. A null entry restores the prisoner to the scene root.
    /// </summary>
    protected List<Transform> _parentsList = new List<Transform>();
    
    /// <summary>
    /// These temps are read in LoadTime but applied only in LoadToSaveEvent, once the freeze from
    /// SaveToLoadEvent ends.
    /// </summary>
    protected RigidbodyType2D _tempRigidbodyType;
    protected PrisonerFrictionManager.FrictionState _tempFrictionState;
    protected Vector2 _tempVelocity;

    /// <summary>
    /// Fetched lazily in SaveToLoadEvent. LoadToSaveEvent uses it without a null check, so
    /// SaveToLoadEvent has to have run first.
    /// </summary>
    protected PrisonerRayListener _prisonerRayListener;

    public override void SaveTime()
    {
        base.SaveTime();
        //记录初始状态
        _positionList.Add(transform.localPosition);
        _scaleList.Add(transform.localScale);
        _velocityList.Add(_prisoner.rigidbody2D.velocity);
        _preVelList.Add(_prisoner.PreVelocity);
        _prisonerStateList.Add(_prisoner.GetCurrentState());
        _controlEnableList.Add(_prisoner.canControl);
        _parentsList.Add(_prisoner.transform.parent);

        #region 记录摩擦力
        _frictionStatesList.Add(_prisoner.frictionManager.Get_frictionState());
        #endregion

        #region 记录氧气
        // Unity treats a missing or destroyed object as false, so prisoners without an oxygen bar
        // skip both oxygen lists.
        if (_prisoner.oxygenBar)
        {
            _oxygenList.Add(_prisoner.currOxygen);
            _oxygenBarScaleList.Add(_prisoner.oxygenBar.transform.localScale);
        }
        #endregion

        #region 记录刚体类型
        _rigidbodyTypeList.Add(_prisoner.rigidbody2D.bodyType);
        _constraints2DList.Add(_prisoner.rigidbody2D.constraints);
        #endregion

        #region 记录火把
        if (_prisoner.myTorch)
        {
            _myTorchEnableList.Add(_prisoner.myTorch.activeInHierarchy);
        }
        #endregion
    }

    public override bool LoadTime()
    {
        if (_positionList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        
        base.LoadTime();
        #region 记录刚体类型
        // Forcing Kinematic on every load step keeps physics from moving the body between rewinds.
        // The saved type waits in _tempRigidbodyType.
        if (_prisoner.rigidbody2D.bodyType != RigidbodyType2D.Kinematic)
        {
            _prisoner.rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        }
        #endregion

        #region 记录位置
        // Values are only read here. All removals are grouped near the end of the method so every
        // list is indexed at the same depth.
        transform.localPosition = _positionList[_positionList.Count - 1];
        transform.localScale = _scaleList[_scaleList.Count - 1];
        _tempVelocity = _velocityList[_velocityList.Count - 1];
        _prisoner.PreVelocity = _preVelList[_preVelList.Count - 1];
        // The state switch happens on each load step, unlike friction and velocity, which wait for
        // LoadToSaveEvent.
        _prisoner.SwitchNewState(_prisonerStateList[_prisonerStateList.Count - 1]);
        #endregion

        #region 摩擦力
        _tempFrictionState = _frictionStatesList[_frictionStatesList.Count - 1];
        #endregion

        #region 氧气
        if (_prisoner.oxygenBar)
        {
            _prisoner.currOxygen = _oxygenList[_oxygenList.Count - 1];
            _prisoner.oxygenBar.transform.localScale = _oxygenBarScaleList[_oxygenBarScaleList.Count - 1];
            // The bar is hidden only when it is active and its x scale is exactly 1. For example,
            // a visible bar restored to x = 1 is deactivated, while x = 0.6 leaves it showing.
            if (_prisoner.oxygenBar.activeInHierarchy)
            {
                if (_prisoner.oxygenBar.transform.localScale.x == 1)
                {
                    _prisoner.oxygenBar.SetActive(false);
                }
            }
        }

        _prisoner.canControl = _controlEnableList[_controlEnableList.Count - 1];

        _prisoner.transform.parent = _parentsList[_parentsList.Count - 1];

        #endregion

        #region 刚体类型
        _tempRigidbodyType = _rigidbodyTypeList[_rigidbodyTypeList.Count - 1];
        _prisoner.rigidbody2D.constraints = _constraints2DList[_constraints2DList.Count - 1];
        #endregion

        #region 火把
        if (_prisoner.myTorch)
        {
            // SetActive is called only when the saved visibility differs, but the entry is popped
            // either way.
            if (_prisoner.myTorch.activeInHierarchy != _myTorchEnableList[_myTorchEnableList.Count - 1])
            {
                _prisoner.myTorch.SetActive(_myTorchEnableList[_myTorchEnableList.Count - 1]);
            }
            _myTorchEnableList.RemoveAt(_myTorchEnableList.Count - 1);
        }
        #endregion

        _controlEnableList.RemoveAt(_controlEnableList.Count - 1);
        _parentsList.RemoveAt(_parentsList.Count - 1);
        _positionList.RemoveAt(_positionList.Count - 1);
        _scaleList.RemoveAt(_scaleList.Count - 1);
        _velocityList.RemoveAt(_velocityList.Count - 1);
        _preVelList.RemoveAt(_preVelList.Count - 1);
        _prisonerStateList.RemoveAt(_prisonerStateList.Count - 1);
        _frictionStatesList.RemoveAt(_frictionStatesList.Count - 1);
        // Uses the same oxygenBar test as SaveTime and the restore block, so a prisoner without a
        // bar never pops these lists.
        if (_prisoner.oxygenBar)
        {
            _oxygenList.RemoveAt(_oxygenList.Count - 1);
            _oxygenBarScaleList.RemoveAt(_oxygenBarScaleList.Count - 1);
        }
        _rigidbodyTypeList.RemoveAt(_rigidbodyTypeList.Count - 1);
        _constraints2DList.RemoveAt(_constraints2DList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        #region 火把开关
        // ShowPrisonerWithOutTorch is called for every state except NoneTorch.
        if (_prisoner.GetCurrentState() != StateManager.PrisonerStateEnum.NoneTorch)
        {
            _prisoner.ShowPrisonerWithOutTorch();
        }
        #endregion

        // The saved body type is restored before the velocity, so the velocity is set on that type
        // rather than on the kinematic body used during loading.
        _prisoner.rigidbody2D.bodyType = _tempRigidbodyType;
        _prisonerRayListener.enabled = true;

        _prisoner.frictionManager.SetFriction(_tempFrictionState);
        // isJumping is cleared unconditionally, whatever it was when the snapshot was taken.
        _prisoner.isJumping = false;
        _prisoner.rigidbody2D.velocity = _tempVelocity;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        if (!_prisonerRayListener)
        {
            _prisonerRayListener = GetComponent<PrisonerRayListener>();
        }
        _prisonerRayListener.enabled = false;
        _prisoner.rigidbody2D.bodyType = RigidbodyType2D.Kinematic;

        // Friction stays at NONE for the whole load until LoadToSaveEvent sets the saved state.
        _prisoner.frictionManager.SetFriction(PrisonerFrictionManager.FrictionState.NONE);
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
        // FindObjectOfType returns one active AudioListener. Unparenting it first keeps it from
        // being destroyed along with the prisoner if it is a child of this object.
        AudioListener audioListener = FindObjectOfType<AudioListener>();
        audioListener.transform.parent = null;
        // A duration of 0f removes every camera target at once, before the GameObject is
        // destroyed.
        Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.RemoveAllCameraTargets(0f);
        Destroy(gameObject);
    }
}
