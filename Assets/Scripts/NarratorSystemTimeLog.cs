/*
 * Saves the NarratorSystem singleton's timer, state and current narrator number on each SaveTime
 * and writes the newest trio back on LoadTime. It pops them as it goes, so successive loads walk
 * backward through the history. The class holds no component references: every read and write goes
 * through NarratorSystem.GetInstance(). The event overrides only defer to the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class NarratorSystemTimeLog : BaseTimeLog
{
    protected List<float> _timerList = new List<float>();
    protected List<NarratorSystem.Narrator_State> _stateList = new List<NarratorSystem.Narrator_State>();
    protected List<int> _narratorNumList = new List<int>();

    public override void SaveTime()
    {
        base.SaveTime();
        _timerList.Add(NarratorSystem.GetInstance().timer);
        _stateList.Add(NarratorSystem.GetInstance().narratorState);
        _narratorNumList.Add(NarratorSystem.GetInstance().currNarratorNum);
    }

    public override bool LoadTime()
    {
        // With an empty history, EmptyEvent is called and false is returned, and the singleton's
        // values stay as they are.
        if (_timerList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        
        base.LoadTime();
        
        //三个List同步
        NarratorSystem.GetInstance().timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);

        // The values are written straight into the singleton on each load step instead of being
        // held for LoadToSaveEvent.
        NarratorSystem.GetInstance().currNarratorNum = _narratorNumList[_narratorNumList.Count - 1];
        _narratorNumList.RemoveAt(_narratorNumList.Count - 1);

        NarratorSystem.GetInstance().narratorState = _stateList[_stateList.Count - 1];
        _stateList.RemoveAt(_stateList.Count - 1);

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
