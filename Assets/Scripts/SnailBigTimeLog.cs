/*
 * Adds the big snail's state, sprite, animator normalized time, timer and mark-transform scale to
 * TransformTimeLog's snapshots. LoadTime pops each list and applies the state, sprite, timer and
 * mark scale straight away, keeping only the normalized time for later. SaveToLoadEvent disables
 * the animator so restored sprites stay visible. LoadToSaveEvent re-enables it and calls
 * SwitchState with the restored state and that time, so it relies on a prior LoadTime.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof (Snail_Big))]
public class SnailBigTimeLog : TransformTimeLog
{
    [Header("组件配置")]

    [SerializeField] private Snail_Big _snail;


    /// <summary>
    /// Each list gains one entry per SaveTime. _snailStatesList's count governs the empty check for
    /// all five.
    /// </summary>
    private List<Snail_Big.SnailState> _snailStatesList = new List<Snail_Big.SnailState>();
    private List<Sprite> _spritesList = new List<Sprite>();
    private List<Vector3> _markScaleList = new List<Vector3>();
    private List<float> _normalizeTimeList = new List<float>();
    private List<float> _timerList = new List<float>();

    /// <summary>
    /// The normalized time popped in LoadTime, passed to SwitchState when loading ends.
    /// </summary>
    private float _tempTime;

    public override void SaveTime()
    {
        base.SaveTime();
        _snailStatesList.Add(_snail.snailState);
        _spritesList.Add(_snail.spriteRenderer.sprite);
        _normalizeTimeList.Add(_snail.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        _timerList.Add(_snail.timer);
        _markScaleList.Add(_snail.markTransform.localScale);
    }

    public override bool LoadTime()
    {
        if (_snailStatesList.Count == 0)
        {
            // With nothing left, EmptyEvent runs first and false tells the caller that no snapshot
            // was applied.
            EmptyEvent();
            return false;
        }

        base.LoadTime();

        _snail.snailState = _snailStatesList[_snailStatesList.Count - 1];
        _snailStatesList.RemoveAt(_snailStatesList.Count - 1);

        _snail.spriteRenderer.sprite = _spritesList[_spritesList.Count - 1];
        _spritesList.RemoveAt(_spritesList.Count - 1);

        _tempTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);
        
        _snail.timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);

        _snail.markTransform.localScale = _markScaleList[_markScaleList.Count - 1];
        _markScaleList.RemoveAt(_markScaleList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _snail.animator.enabled = true;
        // snailState here is the value LoadTime assigned, not the state that was active before
        // loading began.
        _snail.SwitchState(_snail.snailState,_tempTime);
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _snail.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
