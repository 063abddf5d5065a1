/*
 * Rewinds an ice giant by stacking its state, hit-floor and freeze-gas timers, body and effect
 * sprites, trigger flag and animation progress on each save, and popping them on each load. While
 * loading, the animator is off, so the popped sprites stay as they were set. The popped animation
 * progress is parked and used only when saving resumes: LoadToSaveEvent then re-enables the
 * animator and switches into the restored state at that progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class IceGiantTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private IceGiant _iceGiant;

    /// <summary>
    /// Normalized time of the newest popped snapshot, consumed in LoadToSaveEvent.
    /// </summary>
    private float _tempNormalizeTime;


    private List<IceGiant.GiantState> _statesList = new List<IceGiant.GiantState>();
    private List<float> _normalizeTimeList = new List<float>();
    private List<float> _hitFloorTimersList = new List<float>();
    private List<float> _freezeGasTimersList = new List<float>();
    private List<Sprite> _spritesList = new List<Sprite>();
    private List<Sprite> _effectSpriteList = new List<Sprite>();
    private List<bool> _triggerList = new List<bool>();

    public override void SaveTime()
    {
        base.SaveTime();

        _statesList.Add(_iceGiant.giantState);
        _hitFloorTimersList.Add(_iceGiant.hitFloorTimer);
        _freezeGasTimersList.Add(_iceGiant.freezeGasTimer);
        _spritesList.Add(_iceGiant.spriteRenderer.sprite);
        _effectSpriteList.Add(_iceGiant.effectSR.sprite);
        // Layer 0 progress of whichever state the animator is playing.
        _normalizeTimeList.Add(_iceGiant.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);


        _triggerList.Add(_iceGiant.isTrigger);
    }

    public override bool LoadTime()
    {
        // Reports false without calling EmptyEvent when nothing is recorded.
        if (_statesList.Count == 0)
        {
            return false;
        }

        base.LoadTime();

        _iceGiant.giantState = _statesList[_statesList.Count - 1];
        _statesList.RemoveAt(_statesList.Count - 1);

        _tempNormalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);

        _iceGiant.hitFloorTimer = _hitFloorTimersList[_hitFloorTimersList.Count - 1];
        _hitFloorTimersList.RemoveAt(_hitFloorTimersList.Count - 1);
        _iceGiant.freezeGasTimer = _freezeGasTimersList[_freezeGasTimersList.Count - 1];
        _freezeGasTimersList.RemoveAt(_freezeGasTimersList.Count - 1);

        _iceGiant.spriteRenderer.sprite = _spritesList[_spritesList.Count - 1];
        _spritesList.RemoveAt(_spritesList.Count - 1);
        _iceGiant.effectSR.sprite = _effectSpriteList[_effectSpriteList.Count - 1];
        _effectSpriteList.RemoveAt(_effectSpriteList.Count - 1);

        _iceGiant.isTrigger = _triggerList[_triggerList.Count - 1];
        _triggerList.RemoveAt(_triggerList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _iceGiant.animator.enabled = true;

        // An exact zero is raised to 0.001 before SwitchState, while any other value passes
        // through unchanged; for example, 0 becomes 0.001 and 0.5 stays 0.5.
        if (_tempNormalizeTime.Equals(0f))
        {
            _tempNormalizeTime += 0.001f;
        }

        _iceGiant.SwitchState(_iceGiant.giantState, _tempNormalizeTime);
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _iceGiant.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
