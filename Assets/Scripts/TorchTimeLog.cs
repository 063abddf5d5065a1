/*
 * Saves and restores only a torch object's local scale, without calling base SaveTime or LoadTime.
 * If _torch is unset, saves are skipped. If entries remain while _torch is unset, LoadTime returns
 * true but pops nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class TorchTimeLog : BaseTimeLog
{
    [SerializeField] private GameObject _torch;
    private List<Vector3> _torchScaleList = new List<Vector3>();
    
    public override void SaveTime()
    {
        if(_torch)
            _torchScaleList.Add(_torch.transform.localScale);
    }

    public override bool LoadTime()
    {
        if (_torchScaleList.Count == 0)
        {
            return false;
        }

        if (_torch)
        {
            _torch.transform.localScale = _torchScaleList[_torchScaleList.Count - 1];
            _torchScaleList.RemoveAt(_torchScaleList.Count - 1);
        }

        return true;
    }
}
