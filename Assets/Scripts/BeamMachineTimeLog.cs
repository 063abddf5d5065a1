/*
 * Rewinds a beam launcher's rotation. Each SaveTime pushes transform.rotation and each LoadTime
 * pops the newest one. The ArcReactor_Launcher2D is disabled while rewinding and enabled again on
 * the first save afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 光束发生器的时间
/// </summary>
public class BeamMachineTimeLog : BaseTimeLog
{
    [SerializeField]
    private ArcReactor_Launcher2D arl;

    private List<Quaternion>    rotationList = new List<Quaternion>();

    public override void SaveTime()
    {
        base.SaveTime();
        rotationList.Add(transform.rotation);
    }

    public override bool LoadTime()
    {
        // Nothing left to restore, so this returns false before base is called.
        if(rotationList.Count == 0)
        {
            return false;
        }
        base.LoadTime();

        transform.rotation = rotationList[rotationList.Count - 1];
        rotationList.RemoveAt(rotationList.Count - 1);
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        arl.enabled = true;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        arl.enabled = false;
    }
}
