/*
 * Adds a SmallBoxPiece's destroy timer to the transform rewinding. The timer is pushed and popped
 * with the transform data, and the sprite shows again once a popped timer is below the piece's
 * destroy delay. On resuming, the body is Dynamic below that delay and Static otherwise. Running
 * out of history destroys the parent object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoxPieceTimeLog : TransformTimeLog
{
    private SmallBoxPiece _smallBoxPiece;
    //计时器记录
    private List<float> _timerList = new List<float>();

    public override void SaveTime()
    {
        base.SaveTime();

        _timerList.Add(_smallBoxPiece.destroyTimer);
    }

    public override bool LoadTime()
    {
        if(_timerList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        base.LoadTime();
        _smallBoxPiece.destroyTimer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        if (_smallBoxPiece.destroyTimer < _smallBoxPiece.Get_destroyDelay())
        {
            _smallBoxPiece.spriteRenderer.enabled = true;
        }
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        if (_smallBoxPiece.destroyTimer < _smallBoxPiece.Get_destroyDelay())
        {
            _smallBoxPiece.rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        }
        else
        {
            _smallBoxPiece.rigidbody2D.bodyType = RigidbodyType2D.Static;
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
    }

    /// <summary>
    /// Base is not called, so the parent is destroyed whatever _needDestroy is set to.
    /// </summary>
    protected override void EmptyEvent()
    {
        Destroy(transform.parent.gameObject);
    }

    protected override void InitComponent()
    {
        base.InitComponent();
        _smallBoxPiece = GetComponent<SmallBoxPiece>();
    }
}
