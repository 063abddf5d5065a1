/*
 * Rewinds a fake liquid by stacking the water level controller's position and the water state on
 * each save and popping both on each load. An empty stack calls EmptyEvent and reports false, and
 * the mode-change overrides only defer to the base.
 */
using System.Collections.Generic;
using UnityEngine;


public class FakeLiquidTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private FakeLiquid _liquid;


    private List<Vector3> _levelControllerPositionList = new List<Vector3>();
    private List<FakeLiquid.WaterState> _waterStateList = new List<FakeLiquid.WaterState>();

    public override void SaveTime()
    {
        base.SaveTime();

        _levelControllerPositionList.Add(_liquid.waterLevelController.transform.position);
        _waterStateList.Add(_liquid.waterState);
    }

    public override bool LoadTime()
    {
        // Both lists are filled together, so checking one of them is enough.
        if (_levelControllerPositionList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();

        // The newest snapshot is taken first, so repeated loads walk back one save step each.
        _liquid.waterLevelController.transform.position = _levelControllerPositionList[_levelControllerPositionList.Count - 1];
        _levelControllerPositionList.RemoveAt(_levelControllerPositionList.Count - 1);

        _liquid.waterState = _waterStateList[_waterStateList.Count - 1];
        _waterStateList.RemoveAt(_waterStateList.Count - 1);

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
