/*
 * Moves a physics object along x to a randomly offset spot near the Prisoner_LvRoom player while
 * the two are within a vertical band, and leaves it standing otherwise. Each instance adds itself
 * to a shared static list in Awake, and its index in that list lets a jump pass from one follower
 * to the next. FixedUpdate runs blinking every step, then dispatches on the two-state machine. In
 * FOLLOW it turns toward the target, steps, rechecks the vertical gap and advances the jump chain,
 * in that order. Leaving the band switches every listed follower to IDLE at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跟随物体
/// 发现的角色跟随, 否则静止
/// </summary>
public class Follower : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and created lazily in Init; entries are appended in Awake order,
    /// which fixes each follower's _followerNum.
    /// </summary>
    public static List<Follower> Followers;     // 跟随物体链表

    [Header("运动配置")]
    [SerializeField] float _minMoveSpeed = 1.0f;
    [SerializeField] float _maxMoveSpeed = 2.5f;
    [SerializeField] float _jumpVelocity = 3.0f;
    [SerializeField] LayerMask _whatIsGround;

    [Header("跟随配置")]
    [Tooltip("Y差值在这个范围内开始跟随")]
    [SerializeField] float _followY = 1.28f;
    [Tooltip("X间隔")]
    [SerializeField] float _xMaxInterval = 0.72f;
    [Tooltip("跳跃间隔")]
    [SerializeField] float _jumpInterval = 0.3f;
    /// <summary>
    /// These bounds go to the int overload of Random.Range, whose upper bound is exclusive, so with
    /// 1 and 10 the wait is a whole number of seconds from 1 to 9.
    /// </summary>
    [SerializeField] int _minMoveInterval = 1;
    [SerializeField] int _maxMoveInterval = 10;
    [SerializeField] float _minBlinkInterval = 2.0f;
    [SerializeField] float _maxBlinkInterval = 5.0f;

    [Header("动画配置")]
    [SerializeField] string _blinkAnimName = "Blink";

    FollowerState _followerState;               // 状态机

    Collider2D _collider;
    Rigidbody2D _rigidbody;
    Animator _animator;

    /// <summary>
    /// Drawn in [-_xMaxInterval, _xMaxInterval]; the stop point is player x plus this, so followers
    /// spread around the player instead of piling up.
    /// </summary>
    float _xDestOffset;                         // x方向目标偏移
    float _speed;                               // 运动速度
    /// <summary>
    /// Zero means no jump is pending; PrepareJump makes it positive, and JumpFixUpdate then counts
    /// it up to _jumpInterval.
    /// </summary>
    float _jumpTimer;                           // 下一次跳跃时间计时器
    float _moveTimer;                           // 下一次运动时间计时器
    float _blinkTimer;                          // 下一次眨眼睛时间计时器

    float _moveInterval;
    /// <summary>
    /// Starts at zero, so with _blinkTimer also zero the first FixedUpdate already plays the blink;
    /// Blink and IdleInit then draw it from the min and max range.
    /// </summary>
    float _blinkInterval;
    float _targetX;
    int _followerNum = -1;                      // 该物体编号，用于跳动传递

    /// <summary>
    /// 状态机
    /// </summary>
    public enum FollowerState
    {
        IDLE,
        FOLLOW,
    }

    // Life Cycle
    void Awake()
    {
        Init();
    }

    // Custom Methods
    /// <summary>
    /// 初始化成员变量与组件等
    /// </summary>
    void Init()
    {
        if (Followers == null)
        {
            Followers = new List<Follower>();
        }
        Followers.Add(this);
        // Index at registration; JumpFixUpdate calls PrepareJump on the list entry right after it.
        _followerNum = Followers.Count - 1;

        _collider = GetComponent<Collider2D>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();

        _speed = Random.Range(_minMoveSpeed, _maxMoveSpeed);    // 随机一个速度
    }

    // State fix update --------------------
    void FixedUpdate()
    {
        // Blinking does not depend on state, so it runs before the dispatch in both IDLE and
        // FOLLOW.
        CheckBlink();
        switch (_followerState)
        {
            case FollowerState.IDLE: IdleFixUpdate(); break;
            case FollowerState.FOLLOW: FollowFixUpdate(); break;
        }
    }

    /// <summary>
    /// 待机状态FixedUpdate
    /// </summary>
    void IdleFixUpdate()
    {
        CheckDistance();
    }

    /// <summary>
    /// 跟随状态FixedUpdate
    /// </summary>
    void FollowFixUpdate()
    {
        // Facing must be settled before Move, because Move takes its direction from the sign of
        // localScale.x.
        CheckFaceDir();
        Move();
        CheckDistance();
        JumpFixUpdate();
    }

    /// <summary>
    /// 跟随状态的跳跃FixedUpdate
    /// </summary>
    void JumpFixUpdate()
    {
        // Only a positive timer means a jump was requested. Once it reaches _jumpInterval this
        // follower jumps and arms the next one, e.g. with 0.3 follower 1 jumps about 0.3 s after
        // follower 0 and follower 2 about 0.3 s after that; the last in the list passes nothing
        // on.
        if (_jumpTimer > 0.0f)
        {
            if (_jumpTimer >= _jumpInterval)
            {
                Jump();
                if (_followerNum < Followers.Count - 1)
                {
                    Followers[_followerNum + 1].PrepareJump();
                }
                _jumpTimer = 0.0f;
            }
            else
            {
                _jumpTimer += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 检测与角色的距离
    /// 待机时满足条件则切换为跟随，跟随时不满足条件则广播所有物体切换为待机
    /// </summary>
    void CheckDistance()
    {
        Vector2 playerPos = Prisoner_LvRoom.instance.transform.position;
        float xDis = Mathf.Abs(playerPos.x - transform.position.x);
        // Only the vertical gap decides the state; the band is _followY on either side, e.g. 1.28
        // above or below the player.
        float yDis = Mathf.Abs(playerPos.y - transform.position.y);

        switch (_followerState)
        {
            case FollowerState.IDLE:
                if (yDis <= _followY)   // yDis在未达到指定值时进行跟随
                {
                    for (int i = 0; i < Followers.Count; i++)
                    {
                        SwitchState(FollowerState.FOLLOW);
                    }
                }
                break;
            case FollowerState.FOLLOW:
                if (yDis > _followY)
                {
                    // Leaving the band on one follower stops the whole group, not just this one.
                    for (int i = 0; i < Followers.Count; i++)
                    {
                        Followers[i].SwitchState(FollowerState.IDLE);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 切换状态机
    /// </summary>
    /// <param name="state">当前状态</param>
    void SwitchState(FollowerState state)
    {
        // Returning early keeps the enter-state init from rerunning, so repeated requests for the
        // current state don't reset timers or draw a new destination.
        if (_followerState == state)
        {
            return;
        }
        _followerState = state;
        switch (state)
        {
            case FollowerState.IDLE: IdleInit(); break;
            case FollowerState.FOLLOW: FollowInit(); break;
        }
    }

    /// <summary>
    /// 进入待机状态的初始化，待机就只是静止，不需要运动
    /// </summary>
    void IdleInit()
    {
        // Clearing _jumpTimer drops any pending chain jump, so a stopped follower does not jump
        // later.
        _jumpTimer = 0.0f;
        _moveTimer = 0.0f;
        _blinkTimer = 0.0f;
        _blinkInterval = Random.Range(_minBlinkInterval, _maxBlinkInterval);
    }

    /// <summary>
    /// 进入跟随状态的初始化，允许进行随机运动
    /// </summary>
    void FollowInit()
    {
        GetNextDestination();
    }

    /// <summary>
    /// 根据与角色的偏移随机+-bias一个范围，并计时随机的运动间隔
    /// </summary>
    void GetNextDestination()
    {
        // Called on entering FOLLOW and each time the wait at the stop point runs out, so the
        // follower wanders to a new spot beside the player.
        _xDestOffset = Random.Range(-_xMaxInterval, _xMaxInterval);
        _moveTimer = 0.0f;
        _moveInterval = Random.Range(_minMoveInterval, _maxMoveInterval);
    }

    /// <summary>
    /// 移动
    /// </summary>
    void Move()
    {
        float playerX = Prisoner_LvRoom.instance.transform.position.x;
        float destPos = playerX + _xDestOffset;

        // 实时检测角色位置，是否角色位置发生改变，如果发生，则重置运动间隔的计时器
        if (Mathf.Abs(_targetX - playerX) >= 0.01f)
        {
            _targetX = playerX;
            _moveTimer = 0.0f;
        }

        // 到达目的地随机后开始计时，计时到了则生成下一次的目的地
        else
        {
            float xDis = Mathf.Abs(destPos - transform.position.x);
            // Arrival tolerance is 0.05, while CheckFaceDir only turns outside 0.12; inside that
            // band the follower keeps its last direction until within 0.05. Example: target 0.1 to
            // the right while facing right, it walks right until the gap is 0.05 or less.
            if (xDis <= 0.05f)
            {
                if (_moveTimer >= _moveInterval)
                {
                    GetNextDestination();
                }
                else
                {
                    _moveTimer += Time.deltaTime;
                }
                return;     // 到达目的地后，进行计时，此时直接跳过后面的运动代码
            }
        }

        // The scale serves as direction, so its magnitude also scales the speed; with scale x of
        // -1 the follower moves left at _speed units per second.
        float direction = transform.localScale.x;
        Vector2 pos = transform.position;
        pos.x += direction * _speed * Time.deltaTime;
        transform.position = pos;
    }

    /// <summary>
    /// 检测面向方向，面向角色
    /// </summary>
    void CheckFaceDir()
    {
        Vector3 scale = transform.localScale;
        float playerX = Prisoner_LvRoom.instance.transform.position.x;
        float destPos = playerX + _xDestOffset;
        // A 0.12 dead zone on each side keeps the follower from flipping back and forth around the
        // target.
        if (destPos > transform.position.x + 0.12f)
        {
            scale.x = Mathf.Abs(scale.x);   // 向右
        }
        else if (destPos < transform.position.x - 0.12f)
        {
            scale.x = -Mathf.Abs(scale.x);  // 向左
        }
        if (scale != transform.localScale)
        {
            transform.localScale = scale;
        }
    }

    /// <summary>
    /// 是否在地面
    /// </summary>
    /// <returns>true在地上，否则不在地上</returns>
    bool CheckGround()
    {
        // Casts from the bottom-left corner of the collider bounds straight down 0.1 units against
        // the ground layers; RaycastHit2D converts to true when a collider was hit.
        Vector2 pos = _collider.bounds.min;
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, 0.1f, _whatIsGround);
        return hit;
    }

    /// <summary>
    /// 准备跳跃
    /// </summary>
    public void PrepareJump()
    {
        // Adds one step so _jumpTimer becomes positive, which arms JumpFixUpdate on this follower.
        _jumpTimer += Time.deltaTime;
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    void Jump()
    {
        if (CheckGround())
        {
            Vector2 vel = _rigidbody.velocity;
            // Adds to the current vertical velocity instead of replacing it; when not grounded
            // nothing happens, yet JumpFixUpdate still passes the jump on and clears the timer.
            vel.y += _jumpVelocity;
            _rigidbody.velocity = vel;
        }
    }

    /// <summary>
    /// 检测是否眨眼睛
    /// </summary>
    void CheckBlink()
    {
        if (_blinkTimer >= _blinkInterval)
        {
            Blink();
        }
        else
        {
            _blinkTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// 眨眼睛
    /// </summary>
    void Blink()
    {
        _animator.Play(_blinkAnimName);
        _blinkTimer = 0.0f;
        _blinkInterval = Random.Range(_minBlinkInterval, _maxBlinkInterval);
    }
}
