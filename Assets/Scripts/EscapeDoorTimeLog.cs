/*
 * Records the level's rescued count at each save step; each load step pops the newest value into
 * the door animator's escapeNumber integer.
 */
using System.Collections.Generic;
using UnityEngine;

public class EscapeDoorTimeLog : BaseTimeLog
{
    private LevelManager levelManager;
    [SerializeField] private Animator escapeDoor;

    List<int> escapeCount = new List<int>();

    protected override void Init()
    {
        levelManager = GameObject.FindObjectOfType<LevelManager>();
    }

    public override void SaveTime()
    {
        base.SaveTime();
        escapeCount.Add(levelManager.rescuedCount);
    }

    public override bool LoadTime()
    {
        // Returns false without calling EmptyEvent when nothing is recorded.
        if (escapeCount.Count == 0) return false;
        escapeDoor.SetInteger("escapeNumber", escapeCount[escapeCount.Count - 1]);
        escapeCount.RemoveAt(escapeCount.Count - 1);
        return base.LoadTime();
    }
}
