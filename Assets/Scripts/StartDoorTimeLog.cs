/*
 * Rewinds the start door. Each save, if the door's animator is running, pushes the open
 * animation's progress (or -1 when another state plays), the sprite, the spawn flag and the timer;
 * each load pops them. Load mode sets the animator to idle and stops it. Resuming restarts the
 * animator at idle with the original sprite, then either continues the open animation or spawns a
 * prisoner. Running out of snapshots also spawns a prisoner.
 */
using System.Collections.Generic;
using UnityEngine;


public class StartDoorTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private StartDoor _startDoor;


    private Sprite _originSprite;
    protected List<float> _normalizeTimeList = new List<float>();
    /// <summary>
    /// -1 marks that the open animation was not playing in the restored snapshot.
    /// </summary>
    private float _normalizeTime = -1;
    private List<Sprite> _spriteTimeList = new List<Sprite>();
    private List<bool> _startSpawnList = new List<bool>();
    private List<float> _timerList = new List<float>();

    protected override void Init()
    {
        base.Init();
        InitVariable();
    }

    protected virtual void InitVariable()
    {
        _originSprite = _startDoor.spriteRenderer.sprite;
    }

    public override void SaveTime()
    {
        base.SaveTime();

        // Nothing is pushed while the animator is off, so these lists can hold fewer entries than
        // there were save calls.
        if (!_startDoor.animator.enabled)
        {
            return;
        }

        if (_startDoor.animator.GetCurrentAnimatorStateInfo(0).IsName(_startDoor.Get_openAnimName()))
        {
            _normalizeTimeList.Add(_startDoor.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }
        else
        {
            _normalizeTimeList.Add(-1);
        }

        _spriteTimeList.Add(_startDoor.spriteRenderer.sprite);
        _startSpawnList.Add(_startDoor.startSpawn);
        _timerList.Add(_startDoor.timer);
    }

    public override bool LoadTime()
    {
        if (_normalizeTimeList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();
        _normalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);

        _startDoor.spriteRenderer.sprite = _spriteTimeList[_spriteTimeList.Count - 1];
        _spriteTimeList.RemoveAt(_spriteTimeList.Count - 1);

        _startDoor.startSpawn = _startSpawnList[_startSpawnList.Count - 1];
        _startSpawnList.RemoveAt(_startSpawnList.Count - 1);

        _startDoor.timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _startDoor.animator.enabled = true;
        _startDoor.animator.Play(_startDoor.Get_idleAnimName());
        _startDoor.spriteRenderer.sprite = _originSprite;
        // Only a positive progress resumes the open animation; -1 and exactly 0 fall through to
        // the spawn check.
        if (_normalizeTime > 0)
        {
            _startDoor.animator.Play(_startDoor.Get_openAnimName(), 0, _normalizeTime);
        }
        else if (_startDoor.startSpawn)
        {
            _startDoor.SpawnPrisoner();
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        if (_startDoor.animator.enabled)
        {
            _startDoor.animator.Play(_startDoor.Get_idleAnimName());
            _startDoor.animator.enabled = false;
        }
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
        // Reached from LoadTime when the stack is empty.
        _startDoor.SpawnPrisoner();
    }
}
