/*
 * Sweeps a light back and forth from its starting angle and swaps its sprite and light object on
 * TurnOn and TurnOff. The sweep pauses while the inherited load flag is set. SaveTime pushes the
 * sweep timer onto a stack alongside the base time log, and LoadTime pops it, so saves and loads
 * pair up last-in first-out.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchLight : TransformTimeLog
{
    public enum LampOnOffState
    {
        ON,
        OFF
    }

    [Header("灯属性配置")]
    [Header("闪烁配置")]
    [SerializeField]
    [Tooltip("点亮状态的图片")]
    protected Sprite _onSprite;

    [SerializeField]
    [Tooltip("熄灭状态的图片")]
    protected Sprite _offSprite;

    [SerializeField]
    protected GameObject _light;
    protected LampOnOffState _lampOnOffState;
    protected SpriteRenderer _spriteRenderer;

    [Header("旋转属性")]
    [SerializeField]
    private float _angleRange = 90;
    [SerializeField]
    protected float _rotateSpeed = 10;

    private float _angle; // 灯的初始角度
    private float _timer;
    
    protected override void InitTimeLeap()
    {
        base.InitTimeLeap();
    }

    protected List<float> _timerList = new List<float>();

    public override void SaveTime()
    {
        base.SaveTime();
        _timerList.Add(_timer);
    }

    public override bool LoadTime()
    {
        base.LoadTime();
        // base.LoadTime still runs when no timer is stored; false is returned only for an empty
        // stack.
        if (_timerList.Count <= 0)
        {
            return false;
        }
        _timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        return true;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
        TurnOn();
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Init()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = _onSprite;

        _angle = transform.eulerAngles.z;
    }

    protected virtual void FixedUpdate()
    {
        if (_isLoad)
        {
            return;
        }
        Vector3 rotation = transform.eulerAngles;
        // Offsetting the sine by -π/2 makes z equal the initial angle when _timer is 0 and swing
        // up to _angle + _angleRange. For example, with a range of 90, z reaches +45 when _timer *
        // _rotateSpeed is π/2 and +90 when it is π.
        rotation.z = (1 + Mathf.Sin(_timer * _rotateSpeed - Mathf.PI / 2) ) * _angleRange / 2 + _angle;
        transform.eulerAngles = rotation;

        _timer += Time.deltaTime;
    }

    public void TurnOn()
    {
        _spriteRenderer.sprite = _onSprite;
        _light.SetActive(true);
    }

    public void TurnOff()
    {
        _spriteRenderer.sprite = _offSprite;
        _light.SetActive(false);
    }
}
