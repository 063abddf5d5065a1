/*
 * Extends the NPC snapshot with the NoteInLevel girl state. The state is popped in LoadTime but
 * applied only in LoadToSaveEvent through SwitchState. canTurn is cleared while loading and set
 * again afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotePadGirlInLevelTimeLog : NPCTimeLog
{
    [SerializeField] private NoteInLevel noteInLevel;
    private NoteInLevel.GirlState state;
    private List<NoteInLevel.GirlState> stateList = new List<NoteInLevel.GirlState>();

    public override void SaveTime()
    {
        base.SaveTime();
        stateList.Add(noteInLevel._girlState);
    }

    public override bool LoadTime()
    {
        // This check runs before base.LoadTime, so when stateList is empty the NPC lists are not
        // popped either.
        if (stateList.Count == 0)
        {
            return false;
        }
        
        base.LoadTime();
        
        state = stateList[stateList.Count - 1];
        stateList.RemoveAt(stateList.Count - 1);

        return true;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        noteInLevel.canTurn = false;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        // Runs after the base class has re-enabled the animator and replayed the saved clip.
        noteInLevel.SwitchState(state);
        noteInLevel.canTurn = true;
    }
}
