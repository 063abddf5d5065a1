/*
 * Runs a hanging lamp whose rope length is fixed at start. The lamp blinks on a random cycle,
 * switches its particle bursts as its speed crosses a limit, and can be rewound. FixedUpdate runs
 * the particle check and then the blink step, but not while _isLoad is set or while a sensed lamp
 * is off. TurnOn and TurnOff keep the sprite, the SFLight object and _senseOn in step. SaveTime
 * and LoadTime push and pop light, sensing, phase and timer state alongside the base class's
 * records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灯（不消耗光能）
/// </summary>
public class Lamp : TransformTimeLog
{
    //----类型----
    public enum LampOnOffState
    {
        ON,
        OFF,
    }
    public enum LampSpeedState
    {
        NONE,
        DYNAMIC,
        STATIC,
    }

    //----Unity组件----
    [Header("灯功能选择")]
    [Tooltip("是否开启闪烁")]
    public bool canBlink;

    [Header("灯属性配置")]
    [Tooltip("速度限制（超过速度限制停用粒子）")]
    [SerializeField] float _limitSpeed = 1;
    [Tooltip("运动时粒子发射数量")]
    [SerializeField] Vector2 _lightDynamicBurstCount = new Vector2(0, 1);
    [Tooltip("静止时粒子发射数量")]
    [SerializeField] Vector2 _lightStaticBurstCount = new Vector2(2, 2);
    [Tooltip("最短闪烁间隔")]
    [SerializeField] float _minBlinkInterval = 3;
    [Tooltip("最长闪烁间隔")]
    [SerializeField] float _maxBlinkInterval = 7;
    [Tooltip("闪烁过程中最短熄灭时间")]
    [SerializeField] float _minOffDuration = 0.05f;
    [Tooltip("闪烁过程中最长熄灭时间")]
    [SerializeField] float _maxOffDuration = 0.2f;
    [Tooltip("闪烁过程中最短亮时间")]
    [SerializeField] float _minOnDuration = 0.5f;
    [Tooltip("闪烁过程中最长亮时间")]
    [SerializeField] float _maxOnDuration = 1;
    [Tooltip("最小闪烁次数")]
    [SerializeField] int _minBlinkTime = 1;
    [Tooltip("最大闪烁次数")]
    [SerializeField] int _maxBlinkTime = 2;

    [Header("组件配置")]
    [SerializeField] DistanceJoint2D _distJoint;
    [SerializeField] ParticleSystem _psFly;
    [SerializeField] SpriteRenderer _spriteRenderer;
    [SerializeField] SFLight _light;

    [Header("闪烁配置")]
    [Tooltip("点亮状态的图片")]
    [SerializeField] Sprite _onSprite;
    [Tooltip("熄灭状态的图片")]
    [SerializeField] Sprite _offSprite;

    //----运行时变量----
    LampSpeedState _lampSpeedState;

    float _blinkTimer;
    float _curBlinkInterval = -1;
    float _curOnDuration = -1;
    float _curOffDuration = -1;
    int _curBlinkTime = -1;
    LampOnOffState _lampOnOffState;

    /// <summary>
    /// While this is true and the lamp is off, FixedUpdate does nothing.
    /// </summary>
    [HideInInspector] public bool senseLight;
    bool _senseOn = true;
    /// <summary>
    /// Rope length read from the joint at start.
    /// </summary>
    float _ropeDist;

    //----数据记录----
    List<bool> _lightOnList = new List<bool>();
    List<bool> _senseOnList = new List<bool>();
    List<LampOnOffState> _lampOnOffStatesList = new List<LampOnOffState>();
    List<float> _blinkTimerList = new List<float>();
    //----更新逻辑----
    public override void SaveTime()
    {
        base.SaveTime();
        _lightOnList.Add(_light.gameObject.activeInHierarchy);
        _senseOnList.Add(_senseOn);
        _lampOnOffStatesList.Add(_lampOnOffState);
        _blinkTimerList.Add(_blinkTimer);
    }
    public override bool LoadTime()
    {
        // With no history the lamp is switched on and false is returned, without calling the base
        // LoadTime.
        if (_lightOnList.Count <= 0)
        {
            TurnOn();
            return false;
        }
        base.LoadTime();
        _light.gameObject.SetActive(_lightOnList[_lightOnList.Count - 1]);
        _lightOnList.RemoveAt(_lightOnList.Count - 1);
        _senseOn = _senseOnList[_senseOnList.Count - 1];
        _senseOnList.RemoveAt(_senseOnList.Count - 1);
        _lampOnOffState = _lampOnOffStatesList[_lampOnOffStatesList.Count - 1];
        _lampOnOffStatesList.RemoveAt(_lampOnOffStatesList.Count - 1);
        _blinkTimer = _blinkTimerList[_blinkTimerList.Count - 1];
        _blinkTimerList.RemoveAt(_blinkTimerList.Count - 1);
        // The sprite is not recorded here, so it is matched to the restored light state instead.
        if (_light.gameObject.activeInHierarchy && _spriteRenderer.sprite != _onSprite)
            _spriteRenderer.sprite = _onSprite;
        else if (!_light.gameObject.activeInHierarchy && _spriteRenderer.sprite != _offSprite)
            _spriteRenderer.sprite = _offSprite;
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
    }
    protected override void Init()
    {
        base.Init();
        InitBlink();
        InitRopeDist();
    }
    private void InitBlink()
    {
        ResetBlink();
        if (canBlink)
        {
            _spriteRenderer.sprite = _onSprite;
        }
    }
    private void InitRopeDist()
    {
        // Copying the distance out and writing it back after turning off autoConfigureDistance
        // holds the joint at its starting length instead of letting it recompute.
        _ropeDist = _distJoint.distance;
        _distJoint.autoConfigureDistance = false;
        _distJoint.distance = _ropeDist;
    }
    private void FixedUpdate()
    {
        if (_isLoad)
            return;
        // A sensed lamp that is dark skips particles and blinking until TurnOn sets _senseOn
        // again.
        if (senseLight && !_senseOn)
        {
            return;
        }
        ParticleControlUpdate();
        BlinkUpdate();
    }

    private void ParticleControlUpdate()
    {
        if (!_psFly)
            return;
        CheckParticleChange();
    }
    /// <summary>
    /// 常规情况下的闪烁
    /// </summary>
    private void BlinkUpdate()
    {
        if (!canBlink)
            return;
        switch (_lampOnOffState)
        {
            case LampOnOffState.ON:
                // The lit phase lasts _curBlinkInterval, and the early return skips the timer
                // increment.
                if (_blinkTimer >= _curBlinkInterval)
                {
                    _lampOnOffState = LampOnOffState.OFF;
                    _blinkTimer = 0;
                    TurnOff();
                    return;
                }
                break;
            case LampOnOffState.OFF:
                // Cycle with two flashes: dark for _curOffDuration, then lit with count 1; dark
                // again with fresh durations after off plus on, then lit with count 0. ResetBlink
                // then returns the lamp to the lit phase with new random values.
                if (_curBlinkTime <= 0)//闪烁完毕后下一轮间隔
                {
                    ResetBlink();
                    _blinkTimer = 0;
                    return;
                }
                else if (_blinkTimer >= _curOffDuration + _curOnDuration)
                {
                    TurnOff();
                    _blinkTimer = 0;
                    _curOnDuration = UnityEngine.Random.Range(_minOnDuration, _maxOnDuration);
                    _curOffDuration = UnityEngine.Random.Range(_minOffDuration, _maxOffDuration);
                }
                else if (_blinkTimer >= _curOffDuration && !_light.gameObject.activeSelf)//闪烁中
                {
                    TurnOn();
                    _curBlinkTime--;
                }
                break;
        }
        _blinkTimer += Time.deltaTime;
    }



    /// <summary>
    /// Bursts are rebuilt only when speed crosses _limitSpeed, not every step. With a limit of 1,
    /// speed 1.5 sets 0 to 1 particles, and dropping to 0.4 sets 2.
    /// </summary>
    private void CheckParticleChange()
    {
        float velocity = _rigidbody2D.velocity.magnitude;
        if (_lampSpeedState != LampSpeedState.DYNAMIC
        && velocity >= _limitSpeed)
        {
            _lampSpeedState = LampSpeedState.DYNAMIC;
            // A single burst at time 0 replaces every existing burst on the emission module.
            var burst = new ParticleSystem.Burst();
            burst.time = 0;
            burst.minCount = (short)_lightDynamicBurstCount.x;
            burst.maxCount = (short)_lightDynamicBurstCount.y;
            _psFly.emission.SetBursts(new ParticleSystem.Burst[] { burst });
        }
        else if (_lampSpeedState != LampSpeedState.STATIC
            && velocity < _limitSpeed)
        {
            _lampSpeedState = LampSpeedState.STATIC;
            var burst = new ParticleSystem.Burst();
            burst.time = 0;
            burst.minCount = (short)_lightStaticBurstCount.x;
            burst.maxCount = (short)_lightStaticBurstCount.y;
            _psFly.emission.SetBursts(new ParticleSystem.Burst[] { burst });
        }
    }
    public void TurnOn()
    {
        _spriteRenderer.sprite = _onSprite;
        _light.gameObject.SetActive(true);
        _senseOn = true;
    }
    public void TurnOff()
    {
        _spriteRenderer.sprite = _offSprite;
        _light.gameObject.SetActive(false);
        _senseOn = false;
    }
    private void ResetBlink()
    {
        _lampOnOffState = LampOnOffState.ON;
        _curBlinkInterval = UnityEngine.Random.Range(_minBlinkInterval, _maxBlinkInterval);
        _curOnDuration = UnityEngine.Random.Range(_minOnDuration, _maxOnDuration);
        _curOffDuration = UnityEngine.Random.Range(_minOffDuration, _maxOffDuration);
        // The int form of Random.Range excludes its upper bound, so the +1 lets _maxBlinkTime be
        // drawn; the float ranges include both ends.
        _curBlinkTime = UnityEngine.Random.Range(_minBlinkTime, _maxBlinkTime + 1);
    }
}
