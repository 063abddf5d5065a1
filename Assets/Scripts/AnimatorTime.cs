/*
 * Records an animated sprite's history as a stack. Each SaveTime pushes the current sprite, the
 * layer 0 normalized time and, when _logSpeed is set, the animator speed. Each LoadTime pops the
 * newest entry and applies it. The Animator is disabled while rewinding so the restored sprite
 * stays on screen. On the first save after rewinding, the state named "Main" plays again from the
 * last popped normalized time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 时间记录：Animator
/// </summary>
public class AnimatorTime : BaseTimeLog
{
    /// <summary>
    /// Sprite
    /// </summary>
    protected List<Sprite> _spriteList = new List<Sprite>();
    /// <summary>
    /// 归一化时间
    /// </summary>
    protected List<float> _normalizeList = new List<float>();
    /// <summary>
    /// 播放速度
    /// </summary>
    protected List<float> _speedList = new List<float>();

    /// <summary>
    /// 动画总时长
    /// </summary>
    [SerializeField]
    protected float _animTime = -1.0f;
    /// <summary>
    /// 是否记录速度
    /// </summary>
    [SerializeField]
    protected bool _logSpeed;

    /// <summary>
    /// 动画组件
    /// </summary>
    protected Animator _animator;
    /// <summary>
    /// Taken from a child named "Sprite", so that child must exist with a SpriteRenderer when
    /// InitTimeLeap runs.
    /// </summary>
    protected SpriteRenderer _spriteRenderer;

    /// <summary>
    /// 暂存记录的归一化时间
    /// </summary>
    protected float _tempNormalize;


    protected override void InitTimeLeap()
    {
        base.InitTimeLeap();
        //获取必要组件
        _animator = GetComponent<Animator>();
        _spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
    }

    public override void SaveTime()
    {
        base.SaveTime();

        _spriteList.Add(_spriteRenderer.sprite);
        _normalizeList.Add(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        if (_logSpeed)
        {
            _speedList.Add(_animator.speed);
        }
    }

    public override bool LoadTime()
    {
        // An empty history returns false before base is called, so _isLoad and the Animator are
        // left as they were.
        if(_spriteList.Count == 0)
        {
            return false;
        }
        base.LoadTime();

        _spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);
        // Held instead of applied, because the Animator is off while rewinding; LoadToSaveEvent
        // uses it when time resumes.
        _tempNormalize = _normalizeList[_normalizeList.Count - 1];
        _normalizeList.RemoveAt(_normalizeList.Count - 1);
        if (_logSpeed)
        {
            _animator.speed = _speedList[_speedList.Count - 1];
            _speedList.RemoveAt(_speedList.Count - 1);
        }
        
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();

        _animator.enabled = true;
        _animator.Play("Main", 0, _tempNormalize);
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();

        _animator.enabled = false;
    }


    private void Update()
    {
        // -1 marks the length as not yet read; it is read once, the first time layer 0 reports the
        // "Main" state.
        if(_animTime == -1.0f)
        {
            if(_animator.GetCurrentAnimatorStateInfo(0).IsName("Main"))
            {
                _animTime = _animator.GetCurrentAnimatorStateInfo(0).length;
            }
        }
    }
}
