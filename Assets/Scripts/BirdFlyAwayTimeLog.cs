/*
 * Keeps a history of a bird's sprite, animation progress and flown-away flag. Each SaveTime pushes
 * one entry onto three parallel lists, and each LoadTime pops the newest entry, so repeated loads
 * step back one snapshot at a time. SaveToLoadEvent switches the animator off so the restored
 * sprite is not overwritten. LoadToSaveEvent turns it back on and replays either the fly-away or
 * the idle clip from the popped normalized time, so LoadTime must run before it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (Bird_FlyAway))]
public class BirdFlyAwayTimeLog : BaseTimeLog
{
    [Header("组件配置")]

    [SerializeField] private Bird_FlyAway _bird;

    /// <summary>
    /// The three lists gain and lose one entry together, so the same index in each list belongs to
    /// the same snapshot.
    /// </summary>
    protected List<Sprite> _spriteList = new List<Sprite>();
    protected List<float> _normalizeList = new List<float>();
    protected List<bool> _flyAwayList = new List<bool>();

    /// <summary>
    /// Holds the normalized time popped by the latest LoadTime until LoadToSaveEvent uses it as the
    /// clip's start point.
    /// </summary>
    protected float _tempNormalize;

    public override void SaveTime()
    {
        base.SaveTime();
        _spriteList.Add(_bird.spriteRenderer.sprite);
        _normalizeList.Add(_bird.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        _flyAwayList.Add(_bird.hasFlownAway);
    }

    public override bool LoadTime()
    {
        // The sprite list's count stands for all three lists. When it is empty, the method returns
        // false without calling EmptyEvent and changes nothing.
        if (_spriteList.Count == 0)
        {
            return false;
        }
        
        base.LoadTime();
        
        _bird.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);
        
        _tempNormalize = _normalizeList[_normalizeList.Count - 1];
        _normalizeList.RemoveAt(_normalizeList.Count - 1);
        
        _bird.hasFlownAway = _flyAwayList[_flyAwayList.Count - 1];
        _flyAwayList.RemoveAt(_flyAwayList.Count - 1);
        
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _bird.animator.enabled = true;
        // hasFlownAway here is the value LoadTime restored, so the clip that plays matches the
        // snapshot rather than the state before loading.
        if (_bird.hasFlownAway)
        {
            _bird.animator.Play(_bird.Get_flyAwayAnimName(),0,_tempNormalize);
        }
        else
        {
            _bird.animator.Play(_bird.Get_idleName(), 0, _tempNormalize);
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _bird.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
