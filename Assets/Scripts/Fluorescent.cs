/*
 * Switches a lamp's sprite and its SFLight child together. When blinking is enabled, FixedUpdate
 * runs a timed cycle: lit for a random interval, then a random number of short off flashes, then
 * lit again with fresh random values. Once BreakLight is called, the same flash logic runs from
 * BreakLightUpdate instead; it uses up the flashes left and then holds the lamp dark. When
 * senseLight is set and the lamp is off, no update runs, so outside calls to TurnOn and TurnOff
 * decide when cycling happens.
 */
using System;
using UnityEngine;

/// <summary>
/// 荧光灯，用于人类界面的照亮
/// </summary>
public class Fluorescent : MonoBehaviour
{
    //----类型----
    public enum LampOnOffState
    {
        ON,
        OFF,
    }

    //----Unity序列化变量----
    [Header("灯功能选择")]
    [Tooltip("是否开启闪烁")]
    [SerializeField] bool _canBlink;

    [Header("灯属性配置")]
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

    [Header("闪烁配置")]
    [Tooltip("点亮状态的图片")]
    [SerializeField] Sprite _onSprite;
    [Tooltip("熄灭状态的图片")]
    [SerializeField] Sprite _offSprite;

    //----运行时变量----
    float _curBlinkInterval = -1;
    float _curOnDuration = -1;
    float _curOffDuration = -1;
    int _curBlinkTime = -1;

    [HideInInspector] public float blinkTimer;
    [HideInInspector] public LampOnOffState lampOnOffState;

    public SpriteRenderer spriteRenderer;
    [HideInInspector] public SFLight sfLight;

    [HideInInspector] public bool hasBroken;
    [HideInInspector] public bool senseLight;
    /// <summary>
    /// Tracks whether TurnOn or TurnOff ran last; it starts true so a sensed lamp keeps updating
    /// until something turns it off.
    /// </summary>
    [HideInInspector] public bool senseOn = true;

    [HideInInspector] public Collider2D collider2D;
    //----逻辑----
    public Sprite Get_onSprite()
    {
        return _onSprite;
    }
    public Sprite Get_offSprite()
    {
        return _offSprite;
    }
    protected void Awake()
    {
        Init();
    }
    protected void Init()
    {
        InitComponent();
        InitVariable();
    }
    private void InitComponent()
    {
        collider2D = GetComponent<Collider2D>();
        // The first child that carries an SFLight is used; if no child has one, sfLight is left
        // null.
        for (int i = 0; i < transform.childCount; i++)
        {
            sfLight = transform.GetChild(i).GetComponent<SFLight>();
            if (sfLight)
                break;
        }
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    private void InitVariable()
    {
        ResetBlink();
        // Only blinking lamps are forced to the lit sprite at start; others keep whatever sprite
        // they already show.
        if (_canBlink)
        {
            spriteRenderer.sprite = _onSprite;
        }
    }
    private void FixedUpdate()
    {
        if (senseLight && !senseOn)
        {
            return;
        }
        if (hasBroken)
        {
            BreakLightUpdate();
        }
        else
        {
            BlinkUpdate();
        }
    }
    public void BreakLight()
    {
        hasBroken = true;
    }
    /// <summary>
    /// 灯泡常规情况下的闪烁
    /// </summary>
    private void BlinkUpdate()
    {
        if (!_canBlink)
            return;
        switch (lampOnOffState)
        {
            case LampOnOffState.ON:
                // The lit phase ends after _curBlinkInterval, and returning early skips the timer
                // increment for that step.
                if (blinkTimer >= _curBlinkInterval)
                {
                    lampOnOffState = LampOnOffState.OFF;
                    blinkTimer = 0;
                    TurnOff();
                    return;
                }
                break;
            case LampOnOffState.OFF:
                // Trace with two flashes: the off phase starts dark. After _curOffDuration the
                // lamp lights and the count drops to 1. After off plus on it goes dark with new
                // durations. After the next off time it lights again and the count hits 0. The
                // following step calls ResetBlink, which leaves the lamp lit for a new interval.
                if (_curBlinkTime <= 0)//闪烁完毕后下一轮间隔
                {
                    ResetBlink();
                    blinkTimer = 0;
                    return;
                }
                else if (blinkTimer >= _curOffDuration + _curOnDuration)
                {
                    TurnOff();
                    blinkTimer = 0;
                    _curOnDuration = UnityEngine.Random.Range(_minOnDuration, _maxOnDuration);
                    _curOffDuration = UnityEngine.Random.Range(_minOffDuration, _maxOffDuration);
                }
                else if (blinkTimer >= _curOffDuration && !sfLight.gameObject.activeSelf)//闪烁中
                {
                    TurnOn();
                    _curBlinkTime--;
                }
                break;
        }
        blinkTimer += Time.deltaTime;
    }
    /// <summary>
    /// 灯泡损坏后的闪烁
    /// </summary>
    private void BreakLightUpdate()
    {
        if (!hasBroken)
            return;
        switch (lampOnOffState)
        {
            // A broken lamp that is lit goes dark at once. Its flash count is not refreshed, so it
            // uses whatever remains of the current cycle.
            case LampOnOffState.ON:
                lampOnOffState = LampOnOffState.OFF;
                TurnOff();
                return;
            case LampOnOffState.OFF:
                // TurnOff is repeated every step, so a broken lamp switched on from outside goes
                // dark again on the next update.
                if (_curBlinkTime <= 0)//闪烁完毕后保持熄灭
                {
                    TurnOff();
                    blinkTimer = 0;
                    return;
                }
                else if (blinkTimer >= _curOffDuration + _curOnDuration)
                {
                    TurnOff();
                    blinkTimer = 0;
                    _curOnDuration = UnityEngine.Random.Range(_minOnDuration, _maxOnDuration);
                    _curOffDuration = UnityEngine.Random.Range(_minOffDuration, _maxOffDuration);
                }
                else if (blinkTimer >= _curOffDuration && !sfLight.gameObject.activeSelf)//闪烁中
                {
                    TurnOn();
                    _curBlinkTime--;
                }
                break;
        }
        blinkTimer += Time.deltaTime;
    }

    public void TurnOn()
    {
        spriteRenderer.sprite = _onSprite;
        sfLight.gameObject.SetActive(true);
        senseOn = true;
    }
    public void TurnOff()
    {
        spriteRenderer.sprite = _offSprite;
        sfLight.gameObject.SetActive(false);
        senseOn = false;
    }
    private void ResetBlink()
    {
        lampOnOffState = LampOnOffState.ON;
        // Random.Range includes both ends for floats but excludes the upper bound for ints, hence
        // the +1 so _maxBlinkTime can be drawn; the defaults give 1 or 2 flashes.
        _curBlinkInterval = UnityEngine.Random.Range(_minBlinkInterval, _maxBlinkInterval);
        _curOnDuration = UnityEngine.Random.Range(_minOnDuration, _maxOnDuration);
        _curOffDuration = UnityEngine.Random.Range(_minOffDuration, _maxOffDuration);
        _curBlinkTime = UnityEngine.Random.Range(_minBlinkTime, _maxBlinkTime + 1);
    }
}
