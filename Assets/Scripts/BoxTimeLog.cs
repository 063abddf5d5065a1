/*
 * Freezes a Box's Rigidbody2D while rewinding. On entering rewind, a non-Static body is set to
 * Static. On the first save afterwards, it gets back the body type read at initialisation.
 * SaveTime and LoadTime keep no history of their own.
 */
using UnityEngine;

/// <summary>
/// 物体的时间管理
/// </summary>
public class BoxTimeLog : BaseTimeLog
{
    //临时变量
    protected RigidbodyType2D   _tempRigidbodyType2D;

    //脚本
    protected Box _box;



    public override void SaveTime()
    {
        base.SaveTime();
    }

    public override bool LoadTime()
    {
        bool res = base.LoadTime();
        return res;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();

        // The type put back is the one captured once in InitVariable, not the type the body had
        // just before rewinding.
        if (_box.rigidbody2D && _box.rigidbody2D.bodyType != _tempRigidbodyType2D)
        {
            _box.rigidbody2D.bodyType = _tempRigidbodyType2D;
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        if (_box.rigidbody2D && _box.rigidbody2D.bodyType != RigidbodyType2D.Static)
        {
            _box.rigidbody2D.bodyType = RigidbodyType2D.Static;
        }
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }

    protected override void Init()
    {
        base.Init();
        InitVariable();
    }

    protected override void InitComponent()
    {
        _box = GetComponent<Box>();
    }

    /// <summary>
    /// 初始化一些必要的变量
    /// </summary>
    protected virtual void InitVariable()
    {
        if (_box.rigidbody2D)
        {
            _tempRigidbodyType2D = _box.rigidbody2D.bodyType;
        }
    }
}
