/*
 * Rewinds the level's rescued and death counts, popping the newest pair on each load and
 * refreshing the info display every time.
 */
using System.Collections.Generic;
using UnityEngine;


public class LevelManagerTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private LevelManager _levelManager;

    private List<int> _rescueCountList = new List<int>();
    private List<int> _deathCountList = new List<int>();

    /// <summary>
    /// Rescued count restored on the previous load step, starting at 0, used to skip redundant
    /// rescued-UI updates.
    /// </summary>
    private int lastRescuedCount;


    public override void SaveTime()
    {
        base.SaveTime();
        _rescueCountList.Add(_levelManager.rescuedCount);
        _deathCountList.Add(_levelManager._deathCount);
    }

    public override bool LoadTime()
    {
        if (_rescueCountList.Count == 0)
        {
            return false;
        }

        base.LoadTime();
        _levelManager.rescuedCount = _rescueCountList[_rescueCountList.Count - 1];
        // For example, restoring 2, 2 and then 1 from a start of 0 updates the rescued UI for the
        // first 2 and for the 1, but not for the second 2.
        if (_levelManager.rescuedCount != lastRescuedCount)
        {
            GameSceneUI.GetInstance().UpdateRescuedUI(_levelManager.rescuedCount);
        }

        lastRescuedCount = _levelManager.rescuedCount;

        _rescueCountList.RemoveAt(_rescueCountList.Count - 1);

        _levelManager._deathCount = _deathCountList[_deathCountList.Count - 1];
        _deathCountList.RemoveAt(_deathCountList.Count - 1);
        // This call runs on every load, whether or not either count changed.
        _levelManager.UpdateInfoDisplay();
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
