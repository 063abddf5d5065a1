/*
 * Drives a bat that hangs idle and blinks at random intervals until a Player-tagged collider
 * enters or stays in its trigger. It then drops for _fallTime seconds and flies along a curved arc
 * to a random nearby point. FixedUpdate dispatches on _batState to one handler per state.
 * SwitchState is the single place that changes state, resets _timer and starts the matching
 * animation. The one _timer field is shared: it counts seconds toward a blink or the end of the
 * fall, and in flight it holds the 0-to-1 progress along the arc. SaveTime and LoadTime push and
 * pop state, timer, sprite and animation progress alongside the base class's records, and
 * LoadToSaveEvent resumes playback from the popped values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蝙蝠
/// </summary>
public class Bat : TransformTimeLog
{
    public enum BatState
    {
        IDLE,
        FALL_DOWN,
        FLY,
    }

    [Header("行为配置")]
    [SerializeField] float _speed = 2;
    [SerializeField] float _fallTime = 0.5f;
    [SerializeField] float _maxBlinkInterval = 10;
    [SerializeField] float _minBlinkInterval = 3;
    /// <summary>
    /// Each vector is a (min, max) range for the random destination offset; the default height
    /// range is fixed at 12 upward.
    /// </summary>
    [SerializeField] Vector2 _flyHeight = new Vector2(12, 12);
    [SerializeField] Vector2 _flyWidth = new Vector2(-12, 12);
    /// <summary>
    /// Together with _minCenterOff these bound the random shift of the arc center from the
    /// midpoint: x between -6 and 6, y between -2 and 0 with the defaults.
    /// </summary>
    [SerializeField] Vector2 _maxCenterOff = new Vector2(6, 0);
    [SerializeField] Vector2 _minCenterOff = new Vector2(-6, -2);

    [Header("动画配置")]
    [SerializeField] string _blinkAnimName = "Blink";
    [SerializeField] string _fallDownAnimName = "FallDown";
    [SerializeField] string _flyAnimName = "Fly";

    Animator _animator;
    SpriteRenderer _spriteRenderer;

    BatState _batState;
    //飞行的目的地
    Vector2 _destination = Vector2.zero;
    //原始坐标
    Vector2 _originPos = Vector2.zero;
    //飞行的旋转中心（相对坐标）
    Vector2 _center = Vector2.zero;
    /// <summary>
    /// Start and end of the arc, measured from _center, so Slerp swings between them around that
    /// point.
    /// </summary>
    Vector2 _riseRelCenter;
    Vector2 _setRelCenter;
    /// <summary>
    /// Position after the previous flight step, used only to pick which way the sprite faces.
    /// </summary>
    Vector2 lastPosition;
    float _flyTime;
    float _timer;
    float _blinkInterval = 1;
    /// <summary>
    /// Animation progress popped by LoadTime and handed to SwitchState on resume.
    /// </summary>
    float _tempNormalizeTime;

    /// <summary>
    /// Parallel stacks with one entry per SaveTime, popped together by LoadTime, so their counts
    /// must stay equal.
    /// </summary>
    List<BatState> _batStatesList = new List<BatState>();
    List<float> _timerList = new List<float>();
    List<Sprite> _spritesList = new List<Sprite>();
    List<float> _normalizeTimeList = new List<float>();
    public override void SaveTime()
    {
        base.SaveTime();
        _batStatesList.Add(_batState);
        _timerList.Add(_timer);
        _spritesList.Add(_spriteRenderer.sprite);
        // Records the progress of layer 0 so playback can resume on the same frame after
        // rewinding.
        _normalizeTimeList.Add(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }
    public override bool LoadTime()
    {
        // An empty history returns false without touching the base class's records.
        if (_batStatesList.Count <= 0)
            return false;
        base.LoadTime();
        _batState = _batStatesList[_batStatesList.Count - 1];
        _batStatesList.RemoveAt(_batStatesList.Count - 1);
        _timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        _spriteRenderer.sprite = _spritesList[_spritesList.Count - 1];
        _spritesList.RemoveAt(_spritesList.Count - 1);
        _tempNormalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);
        return true;
    }
    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _animator.enabled = true;
        // Replaying the restored state with its saved progress restarts the right clip, and a
        // nonzero progress leaves the restored _timer intact.
        SwitchState(_batState, _tempNormalizeTime);
    }
    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        // Stopping the animator keeps it from overwriting the sprite that LoadTime restores.
        _animator.enabled = false;
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
    }
    protected override void Init()
    {
        base.Init();
        InitVariable();
    }

    private void InitVariable()
    {
        _animator = GetComponent<Animator>();
        _spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        // The first blink waits a random interval, 3 to 10 seconds with the defaults.
        _blinkInterval = UnityEngine.Random.Range(_minBlinkInterval, _maxBlinkInterval);
    }

    protected void FixedUpdate()
    {
        // No behaviour runs while _isLoad is set.
        if (_isLoad)
            return;
        CommonFixedUpdate();
    }
    private void CommonFixedUpdate()
    {
        switch (_batState)
        {
            case BatState.IDLE:
                IdleFixedUpdate();
                break;
            case BatState.FALL_DOWN:
                FallDownFixedUpdate();
                break;
            case BatState.FLY:
                FlyFixedUpdate();
                break;
        }
    }
    private void IdleFixedUpdate()
    {
        if (_batState != BatState.IDLE)
            return;
        // _timer counts seconds here, because Time.deltaTime inside FixedUpdate is the fixed step.
        // Once it passes the interval, a blink plays and a new interval is drawn.
        if (_timer >= _blinkInterval)
        {
            _animator.Play(_blinkAnimName);
            _blinkInterval = UnityEngine.Random.Range(_minBlinkInterval, _maxBlinkInterval);
            _timer = 0;
        }
        else
            _timer += Time.deltaTime;
    }
    private void FallDownFixedUpdate()
    {
        if (_batState != BatState.FALL_DOWN)
            return;
        if (_timer >= _fallTime)
        {
            SwitchState(BatState.FLY, 0);
        }
        else
            _timer += Time.deltaTime;
    }
    private void FlyFixedUpdate()
    {
        if (_batState != BatState.FLY)
            return;
        Move();
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        CommonTriggerEnter(collider2D);
    }
    private void OnTriggerStay2D(Collider2D collider2D)
    {
        CommonTriggerEnter(collider2D);
    }
    private void CommonTriggerEnter(Collider2D collider2D)
    {
        if (_isLoad)
            return;
        // Only an idle bat reacts; contacts during the fall or flight are ignored.
        if (_batState != BatState.IDLE)
            return;
        if (collider2D.CompareTag("Player"))
        {
            SwitchState(BatState.FALL_DOWN, 0);
        }
    }
    private void SwitchState(BatState batState, float normalizeTime)
    {
        _batState = batState;
        // Zero means a fresh start and clears the timer; a nonzero value comes from a restore and
        // keeps the popped _timer.
        if (normalizeTime == 0)
            _timer = 0;
        switch (_batState)
        {
            case BatState.IDLE:
                _animator.Play(_blinkAnimName, 0, normalizeTime);
                break;
            case BatState.FALL_DOWN:
                // The destination is chosen from where the bat is when the fall starts, and
                // resuming into FALL_DOWN picks a new one from the restored position.
                GetNextDestination();
                _animator.Play(_fallDownAnimName, 0, normalizeTime);
                break;
            case BatState.FLY:
                _animator.Play(_flyAnimName, 0, normalizeTime);
                break;
        }
    }

    private void Move()
    {
        // _timer runs from 0 to 1 over _flyTime seconds, and Vector3.Slerp clamps it, so the bat
        // rests at the destination once _timer passes 1. Slerp turns the start vector toward the
        // end vector while blending their lengths, which traces an arc around _center with z set
        // to 0.
        transform.position = Vector3.Slerp(_riseRelCenter, _setRelCenter, _timer);
        transform.position += (Vector3)_center;
        Vector3 scale = transform.localScale;
        // The x scale is positive when the last step moved toward smaller x, and negative
        // otherwise, including when there was no horizontal motion.
        scale.x = (lastPosition.x > transform.position.x ? 1 : -1) * Mathf.Abs(scale.x);
        transform.localScale = scale;
        lastPosition = transform.position;
        // Dividing by _flyTime turns seconds into arc progress; a 7.2 second flight adds about
        // 0.0028 per 0.02 s step.
        _timer += Time.deltaTime / _flyTime;
    }

    /// <summary>
    /// Example: from (0,0), an x draw of 8 and the fixed y of 12 give destination (8,12) and
    /// midpoint (4,6). A center shift of (-2,-1) puts _center at (2,5), so the arc runs from
    /// (-2,-5) to (6,7) relative to it. The distance of about 14.4 at speed 2 gives a _flyTime near
    /// 7.2 seconds.
    /// </summary>
    private void GetNextDestination()
    {
        _originPos = transform.position;
        _destination = _originPos;
        lastPosition = _originPos;
        _destination.x += UnityEngine.Random.Range(_flyWidth.x, _flyWidth.y);
        _destination.y += UnityEngine.Random.Range(_flyHeight.x, _flyHeight.y);
        _center = (_originPos + _destination) * 0.5f;
        _center += new Vector2(UnityEngine.Random.Range(_minCenterOff.x, _maxCenterOff.x), UnityEngine.Random.Range(_minCenterOff.y, _maxCenterOff.y));
        _riseRelCenter = _originPos - _center;
        _setRelCenter = _destination - _center;
        _flyTime = Vector2.Distance(_originPos, _destination) / _speed;

    }
}
