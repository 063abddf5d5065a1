/*
 * Records a corpse's transform, physics, state, visibility, sprite and animation progress on every
 * save step, in parallel lists used as stacks. Each load step rewinds the corpse by popping the
 * newest entry from every list. While loading, SaveToLoadEvent freezes the body as Static and
 * disables its collider and animator. Popped physics values and animation progress are only parked
 * in temp fields and are applied in LoadToSaveEvent when saving resumes. A save call made while
 * still in load mode first switches back to save mode, so recording continues from the rewound
 * state. Running out of snapshots destroys the corpse.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Corpse))]
public class CorpseTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private Corpse _corpse;

    /// <summary>
    /// These hold the last popped physics and animation values during load mode. The body is Static
    /// then, so they are written back only in LoadToSaveEvent.
    /// </summary>
    private RigidbodyType2D _tempRigidbodyType2D;
    private Vector2 _tempVelocity;
    private float _tempAngularVelocity;
    private float _tempNormalizeTime;
    /// <summary>
    /// All these lists grow together: each SaveTime adds one entry to every list and each LoadTime
    /// removes one from every list, so index Count - 1 is the same snapshot across them.
    /// </summary>
    private List<Vector3> _eulerAngleList = new List<Vector3>();
    private List<Vector3> _positionList = new List<Vector3>();
    private List<Vector3> _scaleList = new List<Vector3>();
    private List<RigidbodyType2D> _rigidbodyTypeList = new List<RigidbodyType2D>();
    private List<Vector2> _velocityList = new List<Vector2>();
    private List<float> _angularVelocityList = new List<float>();
    private List<float> _effectTimerList = new List<float>();
    private List<Corpse.CorpseState> _stateList = new List<Corpse.CorpseState>();
    private List<bool> _enableStateList = new List<bool>();
    private List<Sprite> _spriteList = new List<Sprite>();
    private List<float> _normalizeTimeList = new List<float>();

    public override void SaveTime()
    {
        //if still in LoadTime Model, do somettings
        if (_isLoad)
        {
            // The flag is cleared before LoadToSaveEvent so the switch happens once, and the
            // snapshot below then records the state restored by that switch.
            _isLoad = false;
            LoadToSaveEvent();
        }

        _positionList.Add(transform.position);
        _eulerAngleList.Add(transform.eulerAngles);
        _scaleList.Add(_corpse.spriteRenderer.transform.localScale);
        _rigidbodyTypeList.Add(_corpse.rigidbody2D.bodyType);
        _velocityList.Add(_corpse.rigidbody2D.velocity);
        _angularVelocityList.Add(_corpse.rigidbody2D.angularVelocity);
        _effectTimerList.Add(_corpse.effectTimer);
        _stateList.Add(_corpse.Get_corpsesState());
        // Visibility is read only from the sprite renderer's object, but on load it is applied to
        // every child and to the collider.
        _enableStateList.Add(_corpse.spriteRenderer.gameObject.activeInHierarchy);
        _spriteList.Add(_corpse.spriteRenderer.sprite);
        // Progress of the animator's current layer 0 state, handed to SwitchState when play
        // resumes.
        _normalizeTimeList.Add(_corpse.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }

    public override bool LoadTime()
    {
        // Only the position list is checked because the other lists always have the same count.
        if (_positionList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();

        transform.position = _positionList[_positionList.Count - 1];
        _positionList.RemoveAt(_positionList.Count - 1);


        transform.eulerAngles = _eulerAngleList[_eulerAngleList.Count - 1];
        _eulerAngleList.RemoveAt(_eulerAngleList.Count - 1);

        _corpse.spriteRenderer.transform.localScale = _scaleList[_scaleList.Count - 1];
        _scaleList.RemoveAt(_scaleList.Count - 1);

        _corpse.effectTimer = _effectTimerList[_effectTimerList.Count - 1];
        _effectTimerList.RemoveAt(_effectTimerList.Count - 1);

        _corpse.corpsesState = _stateList[_stateList.Count - 1];
        _stateList.RemoveAt(_stateList.Count - 1);

        // The flag is read without removing it so the same value also sets the collider below; it
        // is removed once, after both uses.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(_enableStateList[_enableStateList.Count - 1]);
        }

        _corpse.collider2D.enabled = _enableStateList[_enableStateList.Count - 1];
        _enableStateList.RemoveAt(_enableStateList.Count - 1);

        // These values are parked rather than applied; LoadToSaveEvent writes them to the
        // rigidbody.
        _tempRigidbodyType2D = _rigidbodyTypeList[_rigidbodyTypeList.Count - 1];
        _rigidbodyTypeList.RemoveAt(_rigidbodyTypeList.Count - 1);

        _tempVelocity = _velocityList[_velocityList.Count - 1];
        _velocityList.RemoveAt(_velocityList.Count - 1);

        _tempAngularVelocity = _angularVelocityList[_angularVelocityList.Count - 1];
        _angularVelocityList.RemoveAt(_angularVelocityList.Count - 1);

        _corpse.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);

        _tempNormalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _corpse.rigidbody2D.bodyType = _tempRigidbodyType2D;
        _corpse.rigidbody2D.velocity = _tempVelocity;
        _corpse.rigidbody2D.angularVelocity = _tempAngularVelocity;

        // Contacts gathered before the rewind are dropped before physics and animation resume.
        _corpse.Get_contactGameObjects().Clear();
        _corpse.animator.enabled = true;
        // Restarts the animation of the restored corpsesState at the saved normalized time.
        _corpse.SwitchState(_corpse.corpsesState, true, _tempNormalizeTime);
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _corpse.rigidbody2D.bodyType = RigidbodyType2D.Static;
        _corpse.collider2D.enabled = false;
        _corpse.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
        // No older snapshot is left to rewind to, so the corpse object is removed.
        Destroy(gameObject);
    }
}
