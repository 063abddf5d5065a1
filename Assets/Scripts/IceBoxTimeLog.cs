/*
 * Adds the ice box's checked flag and destroy delay timer to the destroy-box snapshots. Save
 * pushes them after the base lists, and load pops them only after the base load succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

public class IceBoxTimeLog : DestroyBoxTimeLog
{
    protected List<bool> _isCheckedList = new List<bool>();
    protected List<float> _destroyDelayTimerList = new List<float>();

    public override void SaveTime()
    {
        base.SaveTime();

        _isCheckedList.Add(((DestroyIceBox) _box).isChecked);

        _destroyDelayTimerList.Add(((DestroyIceBox) _box).destroyDelayTimer);
    }

    public override bool LoadTime()
    {
        // When the base load fails, EmptyEvent is called and false is returned.
        if (!base.LoadTime())
        {
            EmptyEvent();
            return false;
        }

        // This guards against these two lists running empty while the base lists still hold
        // entries.
        if (_isCheckedList.Count == 0)
        {
            return false;
        }

        ((DestroyIceBox) _box).isChecked = _isCheckedList[_isCheckedList.Count - 1];
        _isCheckedList.RemoveAt(_isCheckedList.Count - 1);

        ((DestroyIceBox) _box).destroyDelayTimer = _destroyDelayTimerList[_destroyDelayTimerList.Count - 1];
        _destroyDelayTimerList.RemoveAt(_destroyDelayTimerList.Count - 1);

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
