/*
 * Drives a light-reactive creature's animation from the lights touching it. AddLight and
 * RemoveLight keep a list without duplicates and call CheckState, which switches to IN_SUN when
 * any light is present and to OUT_SUN when none is. IN_SUN plays the bloom animation and OUT_SUN
 * the reset animation, each starting from the mirror of the other's progress. At Start the
 * creature is set fully bloomed or fully reset, and PRELOAD_SUN rechecks the lights every physics
 * step. State checks and updates pause while the time log is rewinding.
 */
using System.Collections.Generic;
using UnityEngine;

public class SunCreature : MonoBehaviour
{
    #region 类型声明
    /// <summary>
    /// NONE is the value sunState has until Preload runs in Start.
    /// </summary>
    public enum SunState
    {
        NONE   =   0,
        PRELOAD_SUN     =   1,
        IN_SUN          =   2,
        OUT_SUN         =   3
    }
    #endregion

    [Header("初始化配置")]
    [SerializeField]
    protected bool _blossomWhenStart;

    [Header("组件配置")]
    [SerializeField]
    protected SunCreatureTimeLog _timeLog;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public Collider2D collider;

    [HideInInspector]
    public SunState sunState;

    [Header("动画配置")]
    [SerializeField]
    protected string _bloomAnimName     = "Bloom";
    [SerializeField]
    protected string _resetAnimName     = "Reset";

    protected List<InteractLight> _lightsList = new List<InteractLight>();

    protected void Awake()
    {
        Init();
    }

    /// <summary>
    /// 初始化配置
    /// </summary>
    protected virtual void Init()
    {
        InitComponent();
    }

    protected void InitComponent()
    {

    }

    protected void Start()
    {
        Preload();
    }

    /// <summary>
    /// 构造预加载
    /// </summary>
    public void Preload()
    {
        if (_blossomWhenStart)
        {
            _lightsList.Clear();
            // Only a true result from InteractLight.ForceCheck starts the creature bloomed;
            // otherwise, or with _blossomWhenStart off, it starts in OUT_SUN.
            if (InteractLight.ForceCheck(collider))
            {
                // A normalized time of 1 jumps straight to the animation's end instead of playing
                // it.
                SwitchState(SunState.PRELOAD_SUN, 1f);
                return;
            }
        }

        SwitchState(SunState.OUT_SUN, 1f);
    }

    protected virtual void FixedUpdate()
    {
        if (_timeLog.IsLoad())
        {
            return;
        }
        //状态机更新
        switch (sunState)
        {
            case SunState.PRELOAD_SUN:
                PreloadSunFixUpdate();
                break;
            case SunState.IN_SUN:
                break;
            case SunState.OUT_SUN:
                break;
        }
    }

    /// <summary>
    /// 预加载阶段的FixUpdate
    /// </summary>
    protected virtual void PreloadSunFixUpdate()
    {
        CheckState();
    }

    /// <summary>
    /// 切换状态
    /// </summary>
    public virtual void SwitchState(SunState state, float normalizeTime = 0.0f)
    {
        // Re-entering the same state is ignored only for a zero time. A nonzero time always
        // replays, which lets Preload force the animation even when sunState already matches.
        if (normalizeTime == 0 && sunState == state)
        {
            return;
        }
        sunState = state;
        switch (state)
        {
            case SunState.PRELOAD_SUN:
                PreloadSunInit(normalizeTime);
                break;
            case SunState.IN_SUN:
                InSunInit(normalizeTime);
                break;
            case SunState.OUT_SUN:
                OutSunInit(normalizeTime);
                break;
        }
    }

    protected virtual void InSunInit(float normalizeTime)
    {
        if(normalizeTime == 0)
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName(_resetAnimName))
            {
                // Bloom starts at the mirror of reset's progress; for example, reset at 0.3 starts
                // bloom at 0.7. Progress past 1 gives a negative value, which clamps to 0.
                normalizeTime = 1 - animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                if(normalizeTime < 0)
                {
                    normalizeTime = 0;
                }
            }
        }

        animator.Play(_bloomAnimName, 0, normalizeTime);
    }

    protected virtual void OutSunInit(float normalizeTime)
    {
        if (normalizeTime == 0)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(_bloomAnimName))
            {
                normalizeTime = 1 - animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                if (normalizeTime < 0)
                {
                    normalizeTime = 0;
                }
            }
        }

        animator.Play(_resetAnimName, 0, normalizeTime);
    }

    protected virtual void PreloadSunInit(float normalizeTime)
    {
        InSunInit(normalizeTime);
    }

    /// <summary>
    /// 添加光线
    /// </summary>
    public virtual void AddLight(InteractLight light)
    {
        if(_lightsList.Contains(light))
        {
            return;
        }
        _lightsList.Add(light);
        CheckState();
    }

    /// <summary>
    /// 去除光线
    /// </summary>
    public virtual void RemoveLight(InteractLight light)
    {
        if (!_lightsList.Contains(light))
        {
            return;
        }
        _lightsList.Remove(light);
        CheckState();
    }

    protected void CheckState()
    {
        if (_timeLog.IsLoad())
        {
            return;
        }
        // PRELOAD_SUN counts as lit, so lights arriving during preload keep the bloom started in
        // Preload instead of restarting it.
        if (_lightsList.Count > 0 && sunState != SunState.IN_SUN && sunState != SunState.PRELOAD_SUN)
        {
            SwitchState(SunState.IN_SUN);
        }else if(_lightsList.Count <= 0 && sunState != SunState.OUT_SUN)
        {
            SwitchState(SunState.OUT_SUN);
        }
    }
}
