/*
 * Keeps a stack of the skin manager's head number and the object's local scale. LoadTime pops both
 * and restores the scale every time. It calls SetSkin only when the popped head number differs
 * from the current one. With an empty stack, EmptyEvent runs and false is returned. The event
 * overrides just call the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrisonerSkinManagerTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    
    [SerializeField] private PrisonerSkinManager _skinManager;

    protected List<Vector3> _scaleList = new List<Vector3>();
    protected List<int> _headNumList = new List<int>();

    public override void SaveTime()
    {
        base.SaveTime();
        _headNumList.Add(_skinManager.headNum);
        _scaleList.Add(transform.localScale);
    }

    public override bool LoadTime()
    {
        if (_headNumList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        
        base.LoadTime();
        
        transform.localScale = _scaleList[_scaleList.Count - 1];
        _scaleList.RemoveAt(_scaleList.Count - 1);
        // The current number is kept so the comparison below can skip redundant skin changes.
        int preHeadNum = _skinManager.headNum;
        _skinManager.headNum = _headNumList[_headNumList.Count - 1];
        _headNumList.RemoveAt(_headNumList.Count - 1);
        // Example: the current headNum is 2. If the popped value is also 2, SetSkin is skipped. If
        // it is 3, headNum becomes 3 and SetSkin is called.
        if(preHeadNum != _skinManager.headNum)
        {
            _skinManager.SetSkin();
        }
        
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
