/*
 * Records a SunCreature's state each save step so it can be rewound. The state and the animator's
 * normalized time are always stored, and the sprite and alpha are stored when their flags are on,
 * all on parallel stacks. LoadTime pops the newest entry and applies it. SaveToLoadEvent freezes
 * the animator and collider for the rewind. LoadToSaveEvent turns them back on and resumes the
 * animation from the last popped time.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SunCreature))]
public class SunCreatureTimeLog : BaseTimeLog
{
    [Header("记录配置")]
    [SerializeField]
    protected bool _saveSprite = true;
    [SerializeField]
    protected bool _saveAlpha;

    [Header("组件配置")]
    [SerializeField] private SunCreature _creature;

    /// <summary>
    /// Parallel stacks. With both flags left unchanged while recording, each SaveTime pushes one
    /// entry to each active list, so the entries for one step sit at the same end.
    /// </summary>
    protected List<SunCreature.SunState> _sunStateList = new List<SunCreature.SunState>();
    protected List<float> _normalizeTimeList = new List<float>();
    protected List<Sprite> _spriteList = new List<Sprite>();
    protected List<float> _alphaList = new List<float>();
    /// <summary>
    /// Normalized time of the most recently popped entry, kept until LoadToSaveEvent resumes the
    /// animation from it.
    /// </summary>
    protected float _tempNormalizeTime;

    public override void SaveTime()
    {
        base.SaveTime();

        _sunStateList.Add(_creature.sunState);
        if (_saveSprite)
        {
            _spriteList.Add(_creature.spriteRenderer.sprite);
        }
        if (_saveAlpha)
        {
            _alphaList.Add(_creature.spriteRenderer.color.a);
        }
        // Layer 0's normalized time. Its whole part counts completed loops and its fraction is the
        // progress through the current clip.
        _normalizeTimeList.Add(_creature.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }

    // 若成功读取返回true，否则返回false
    public override bool LoadTime()
    {
        // When the stack is empty, the rewind for this creature has run out. EmptyEvent is raised,
        // and false tells the caller that no record was applied.
        if (_sunStateList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();

        _creature.sunState = _sunStateList[_sunStateList.Count - 1];
        _sunStateList.RemoveAt(_sunStateList.Count - 1);

        _tempNormalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);

        if (_saveSprite)
        {
            _creature.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
            _spriteList.RemoveAt(_spriteList.Count - 1);
        }

        if (_saveAlpha)
        {
            Color tempColor = _creature.spriteRenderer.color;
            tempColor.a = _alphaList[_alphaList.Count - 1];
            _alphaList.RemoveAt(_alphaList.Count - 1);
            _creature.spriteRenderer.color = tempColor;
        }

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();

        _creature.animator.enabled = true;
        _creature.collider.enabled = true;

        // A preloading sun is not resumed mid-clip. Preload is run again, and the state is
        // switched with normalized time 1 instead of the stored time.
        if (_creature.sunState == SunCreature.SunState.PRELOAD_SUN)
        {
            _tempNormalizeTime = 1;
            _creature.Preload();
            _creature.SwitchState(SunCreature.SunState.PRELOAD_SUN, 1);
        }
        else
        {
            _creature.SwitchState(_creature.sunState, _tempNormalizeTime);
        }
        
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();

        // With the animator disabled, it cannot overwrite the sprite and alpha that are popped on
        // each load step.
        _creature.animator.enabled = false;
        _creature.collider.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }

}
