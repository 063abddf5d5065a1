/*
 * Keeps a stack of the spear spawner's timer. SaveTime pushes the current value and LoadTime pops
 * the newest back into the spawner. An empty stack calls EmptyEvent and returns false. The event
 * overrides only call the base class.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (SpearSpawner))]
public class SpearSpawnerTimeLog : BaseTimeLog
{
    [Header("组件配置")]

    [SerializeField] private SpearSpawner _spearSpawner;

    protected List<float> _timerList = new List<float>();

    public override void SaveTime()
    {
        base.SaveTime();
        // Only the timer is recorded. Anything else on the spawner keeps its current value when a
        // load happens.
        _timerList.Add(_spearSpawner.timer);
    }

    public override bool LoadTime()
    {
        if (_timerList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        
        base.LoadTime();
        
        // Written straight into the spawner on each load step instead of being held for
        // LoadToSaveEvent.
        _spearSpawner.timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
