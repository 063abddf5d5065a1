/*
 * Cycles a SpriteRenderer through a sprite list with fade-in, hold and fade-out phases driven from
 * FixedUpdate. The list holds two equal halves, and the PlayerPrefs "Language" value picks which
 * half is shown. SwitchState resets the shared timer whenever the phase changes, and each phase
 * handler advances it by Time.deltaTime. When _stopAtX is set and the parent reaches _stopXOffest,
 * the HIDING phase is requested every step.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoopDisplaySprite : MonoBehaviour
{
    /// <summary>
    /// 展示状态
    /// </summary>
    private enum DisplayState
    {
        /// <summary>
        /// 无
        /// </summary>
        NONE,
        /// <summary>
        /// 展示中
        /// </summary>
        SHOWING,
        /// <summary>
        /// 已展示
        /// </summary>
        SHOW,
        /// <summary>
        /// 消失中
        /// </summary>
        HIDING,
    }

    [SerializeField]
    private bool _stopAtX;
    [SerializeField]
    private float _stopXOffest;

    //////////////////////////////
    /// 组件配置

    [Header("组件配置")]

    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    //////////////////////////////
    /// 图片列表
    [Header("图片列表")]

    [SerializeField]
    private List<Sprite> _spriteList = new List<Sprite>();
    /// <summary>
    /// Index within one half of the list, running from 0 to Count/2 - 1.
    /// </summary>
    private int _currIndex;

    //////////////////////////////
    /// 显示配置

    [Header("显示配置")]

    // 间隔
    [SerializeField]
    private float _interval = 2;
    // 显示时间
    [SerializeField]
    private float _displayTime = 1;
    // 过渡时间
    [SerializeField]
    private float _transitionTime = 1;

    // 当前状态
    private DisplayState _currState;
    // 计时器
    private float _timer = 0;

    // Use this for initialization
    void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitState();
    }

    int getIdx(int cur)
    {
        // For example, with 6 sprites and Language 1 the offset is 3, so index 2 maps to list
        // entry 5; Language 0 uses entries 0 to 2.
        int off = _spriteList.Count / 2;
        return cur + off * PlayerPrefs.GetInt("Language", 0);
    }

    /// <summary>
    /// 初始化状态
    /// </summary>
    private void InitState()
    {
        _currIndex = 0;
        // Requires a non-empty list; the fade-in starts from whatever alpha the renderer already
        // has.
        _spriteRenderer.sprite = _spriteList[getIdx(_currIndex)];
        // _currState defaults to NONE, so this switch is accepted and zeroes the timer.
        SwitchState(DisplayState.SHOWING);
    }

    void FixedUpdate()
    {
        if (_stopAtX)
        {
            // Checked before the phase dispatch on every step, so the sprite cannot stay visible
            // once the parent passes that x.
            if (transform.parent.transform.position.x >= _stopXOffest)
            {
                SwitchState(DisplayState.HIDING);
            }
        }

        switch (_currState)
        {
            case DisplayState.SHOWING:
                ShowingFixUpdate();
                break;
            case DisplayState.SHOW:
                ShowFixUpdate();
                break;
            case DisplayState.HIDING:
                HidingFixUpdate();
                break;
        }
    }

    private void ShowingFixUpdate()
    {
        // Alpha snaps to exactly 1 at the end, so rounding in the per-step increments cannot leave
        // it short. With _transitionTime 0 this branch fires on the first step and the division
        // below is never reached.
        if (_timer >= _transitionTime)
        {
            SetAlpha(1);
            SwitchState(DisplayState.SHOW);
            return;
        }

        _timer += Time.deltaTime;
        float a = _spriteRenderer.color.a;
        // Adds deltaTime/_transitionTime per step; _transitionTime 1 and a 0.02 step add 0.02,
        // reaching full alpha after about 50 steps.
        SetAlpha(a + 1 / _transitionTime * Time.deltaTime);
    }

    private void ShowFixUpdate()
    {
        if (_timer >= _displayTime)
        {
            SwitchState(DisplayState.HIDING);
            return;
        }

        _timer += Time.deltaTime;
    }

    private void HidingFixUpdate()
    {
        if(_timer >= _transitionTime)
        {
            SetAlpha(0);

            _currIndex++;
            // Wraps within one half of the list, so with 6 sprites the index runs 0, 1, 2, 0.
            if(_currIndex >= _spriteList.Count / 2) // For the second set of sprite
            {
                _currIndex = 0;
            }
            // The sprite is swapped while alpha is 0, so the change is not seen.
            _spriteRenderer.sprite = _spriteList[getIdx(_currIndex)];

            SwitchState(DisplayState.SHOWING);
            return;
        }
        
        _timer += Time.deltaTime;
        float a = _spriteRenderer.color.a;
        SetAlpha(a - 1 / _transitionTime * Time.deltaTime);
    }

    private void SwitchState(DisplayState state)
    {
        // A repeated request for the current state is ignored without resetting the timer, so the
        // HIDING request made every step under _stopAtX does not restart the fade.
        if(_currState == state)
        {
            return;
        }

        _currState = state;
        _timer = 0;
    }

    /// <summary>
    /// 设置透明度
    /// </summary>
    /// <param name="a"></param>
    private void SetAlpha(float a)
    {
        // Color is a struct, so it is copied, changed and assigned back.
        Color c = _spriteRenderer.color;
        c.a = a;
        _spriteRenderer.color = c;
    }
}
