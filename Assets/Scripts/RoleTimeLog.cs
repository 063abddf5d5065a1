/*
 * Saves and restores only a referenced role object's local scale, without calling base SaveTime or
 * LoadTime. If _role is unset, saves are skipped. If entries remain while _role is unset, LoadTime
 * returns true but pops nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleTimeLog : BaseTimeLog
{
    [SerializeField] private GameObject _role;
    private List<Vector3> _roleScaleList = new List<Vector3>();
    
    public override void SaveTime()
    {
        if(_role)
            _roleScaleList.Add(_role.transform.localScale);
    }

    public override bool LoadTime()
    {
        if (_roleScaleList.Count == 0)
        {
            return false;
        }

        if (_role)
        {
            _role.transform.localScale = _roleScaleList[_roleScaleList.Count - 1];
            _roleScaleList.RemoveAt(_roleScaleList.Count - 1);
        }

        return true;
    }
}
