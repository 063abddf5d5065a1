/*
 * Single-player door whose Awake runs the inherited EscapeDoor initialization unchanged.
 */
using UnityEngine;

//单人模式
public class EscapeDoor_OneMan : EscapeDoor
{
    private void Awake()
    {
        Init();
    }

    //跟父类功能重叠
    private void Init()
    {
        base.Init();
    }

}
