/*
 * Adds the KuriBall's layer-0 animator state hash, normalized time and sprite to the snapshots
 * TransformTimeLog keeps. SaveTime pushes one entry onto each list and LoadTime pops them in the
 * same order. While loading, the animator is disabled so each popped sprite stays visible.
 * LoadToSaveEvent re-enables the animator and plays the held hash from the held time, so it
 * depends on an earlier LoadTime having filled the two temp fields.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class KuriBallTimeLog : TransformTimeLog
{
    [Header("组件配置")]

    [SerializeField] private KuriBall _kuriBall;

    private List<int> _animNameHashList = new List<int>();
    private List<float> _normalizeTimeList = new List<float>();
    private List<Sprite> _spriteList = new List<Sprite>();

    private int _tmpAnimNameHash;
    private float _tmpNormalizeTime;

    public override void SaveTime()
    {
        base.SaveTime();
        // fullPathHash identifies the current state, and Animator.Play accepts it directly, so no
        // state name has to be stored.
        int stateHash = _kuriBall.animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        float normalizeTime = _kuriBall.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        _animNameHashList.Add(stateHash);
        _normalizeTimeList.Add(normalizeTime);

        _spriteList.Add(_kuriBall.spriteRenderer.sprite);
    }

    public override bool LoadTime()
    {
        // When no snapshots remain, EmptyEvent runs; here it only defers to the base. false then
        // tells the caller that nothing was restored.
        if (_animNameHashList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();
       
        // The hash and time only go into fields here and take effect in LoadToSaveEvent. The
        // sprite, by contrast, is applied at once.
        _tmpAnimNameHash = _animNameHashList[_animNameHashList.Count - 1];
        _animNameHashList.RemoveAt(_animNameHashList.Count - 1);

        _tmpNormalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);

        _kuriBall.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _kuriBall.animator.enabled = true;
        // The third argument is the normalized start point. For example, 0.5 resumes the clip
        // halfway through and 0 restarts it.
        _kuriBall.animator.Play(_tmpAnimNameHash, 0, _tmpNormalizeTime);
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        //断开动画
        _kuriBall.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
