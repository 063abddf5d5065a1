/*
 * Adds a BirthBox's own state to the box rewinding. Each SaveTime pushes its delay timer, started
 * flag, collider state, layer 0 state hash, normalized time and sprite, and each LoadTime pops all
 * six together. The animator is off while rewinding, and on the first save afterwards it plays the
 * last popped state hash from the last popped normalized time. BoxEffect plays whenever a popped
 * started flag differs from the current one, which marks where birth began.
 */
using System.Collections.Generic;
using UnityEngine;

public class BirthBoxTimeLog : BoxTimeLog
{
    //记录列表
    List<float> _delayTimerList = new List<float>();
    List<bool>  _startBirthList = new List<bool>();
    List<float> _normalizedList = new List<float>();
    List<bool>  _colliderList   = new List<bool>();
    List<int>   _animationNameList  = new List<int>();
    List<Sprite> _spriteList = new List<Sprite>();

    //临时参数
    float _normalized;
    /// <summary>
    /// Hash and normalized time are held between the last LoadTime and LoadToSaveEvent.
    /// </summary>
    int _nameHash;

    [SerializeField]
    //组件
    private BirthBox birthBox;
    [SerializeField]
    private BoxEffect boxEffect;
    private SpriteRenderer spriteRenderer;

    protected override void InitComponent()
    {
        base.InitComponent();
        // birthBox is a serialized reference, so it has to be assigned in the Inspector before
        // Awake runs this.
        spriteRenderer = birthBox.GetComponent<SpriteRenderer>();
    }

    public override void SaveTime()
    {
        base.SaveTime();

        _delayTimerList.Add(birthBox.delayTimer);
        _startBirthList.Add(birthBox.isStarted);
        _normalizedList.Add(birthBox.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        _colliderList.Add(birthBox.collider2D.enabled);
        _animationNameList.Add(birthBox.animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
        _spriteList.Add(spriteRenderer.sprite);
    }

    public override bool LoadTime()
    {
        // The started list stands for all six lists, since they are always pushed and popped
        // together.
        if(_startBirthList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        base.LoadTime();
        if(birthBox.isStarted != _startBirthList[_startBirthList.Count - 1])
        {
            boxEffect.PlayEffect();
        }
        birthBox.isStarted = _startBirthList[_startBirthList.Count - 1];
        birthBox.delayTimer = _delayTimerList[_delayTimerList.Count - 1];
        birthBox.collider2D.enabled = _colliderList[_colliderList.Count - 1];
        _normalized = _normalizedList[_normalizedList.Count - 1];
        _nameHash = _animationNameList[_animationNameList.Count - 1];
        spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];

        _delayTimerList.RemoveAt(_delayTimerList.Count - 1);
        _startBirthList.RemoveAt(_startBirthList.Count - 1);
        _normalizedList.RemoveAt(_normalizedList.Count - 1);
        _colliderList.RemoveAt(_colliderList.Count - 1);
        _animationNameList.RemoveAt(_animationNameList.Count - 1);
        _spriteList.RemoveAt(_spriteList.Count - 1);
        return true;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        birthBox.animator.enabled = false;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        birthBox.animator.enabled = true;
        birthBox.animator.Play(_nameHash, 0, _normalized);
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
