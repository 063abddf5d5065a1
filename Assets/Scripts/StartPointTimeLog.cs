/*
 * Rewinds a log point and an optional prisoner. Each save pushes a walking flag, a timer, a spawn
 * flag, and the animator's current state hash with its progress, plus the prisoner's position when
 * a prisoner is assigned. Each load reads the newest entry of every list and then removes those
 * entries. The animator is stopped in load mode and, on resuming, replays the saved state hash at
 * the saved progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartPointTimeLog : BaseTimeLog
{
    [SerializeField] private LogPoint logPoint;

    [SerializeField] private Transform prisoner;

    private float _normalizedTime;

    /// <summary>
    /// Holds a fullPathHash, not a name; it is passed to Animator.Play.
    /// </summary>
    private int _animationName;

    private List<float> _normalizedTimeList = new List<float>();

    private List<int> _animationNameList = new List<int>();

    private List<float> _timerList = new List<float>();

    private List<bool> _startSignalList = new List<bool>();
    private List<Vector3> _prisonerPositionList = new List<Vector3>();

    private List<bool> _firstList = new List<bool>();

    public override void SaveTime()
    {
        base.SaveTime();

        _firstList.Add(logPoint._firstLogPointIsInTheWayOfWalking);
        _normalizedTimeList.Add(logPoint._animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        _animationNameList.Add(logPoint._animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
        _timerList.Add(logPoint._timer);
        _startSignalList.Add(logPoint._startSpawn);
        // Positions are pushed only when a prisoner is set, so this list stays in step with the
        // others only if that holds throughout recording.
        if (prisoner)
        {
            _prisonerPositionList.Add(prisoner.position);
        }
    }

    public override bool LoadTime()
    {
        // Reports false without calling EmptyEvent when nothing is recorded.
        if (_normalizedTimeList.Count == 0)
        {
            return false;
        }

        base.LoadTime();

        logPoint._firstLogPointIsInTheWayOfWalking = _firstList[_firstList.Count - 1];

        _normalizedTime = _normalizedTimeList[_normalizedTimeList.Count - 1];

        _animationName = _animationNameList[_animationNameList.Count - 1];

        logPoint._timer = _timerList[_timerList.Count - 1];

        logPoint._startSpawn = _startSignalList[_startSignalList.Count - 1];
        if (prisoner)
        {
            prisoner.position = _prisonerPositionList[_prisonerPositionList.Count - 1];
            _prisonerPositionList.RemoveAt(_prisonerPositionList.Count - 1);
        }

        // Removals come after all the reads, and each list loses exactly one entry.
        _firstList.RemoveAt(_firstList.Count - 1);

        _normalizedTimeList.RemoveAt(_normalizedTimeList.Count - 1);

        _animationNameList.RemoveAt(_animationNameList.Count - 1);

        _timerList.RemoveAt(_timerList.Count - 1);

        _startSignalList.RemoveAt(_startSignalList.Count - 1);

        return true;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        logPoint._animator.enabled = false;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        logPoint._animator.enabled = true;
        logPoint._animator.Play(_animationName, 0, _normalizedTime);
    }
}
