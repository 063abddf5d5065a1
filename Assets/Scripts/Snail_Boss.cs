/*
 * State machine for the boss snail. With REST as the initial state it lies dormant until a player
 * lands on its shell, then wakes, recovers, and patrols or chases targets supplied by its hunt
 * range. It turns at blockers and patrol bounds and eats players or corpses it runs into.
 * FixedUpdate dispatches on snailState, and each timed state adds deltaTime to timer until its
 * limit calls SwitchState. Movement writes transform.position directly and then has
 * SnailObjectManager carry whatever rides on the shell. The front and up sensor events drive
 * turning, eating and waking.
 */
using System.Collections.Generic;
using UnityEngine;

public class Snail_Boss : MonoBehaviour
{
    public enum SnailState
    {
        MOVE_NORMAL,
        MOVE_CHASING,
        REST,
        RECOVER,
        TURN_ARROUND,
        WAKE_UP
    }

    /// <summary>
    /// Patrol limits on world x; CheckFlip treats equal values as no limit.
    /// </summary>
    [SerializeField]
    private float _minX;

    [SerializeField]
    private float _maxX;

    [SerializeField]
    private LayerMask _blockLayer;

    [Header("运动配置")]

    [SerializeField]
    private float _moveNormalSpeed = 1.0f;

    [SerializeField]
    private float _moveChasingSpeed = 1.0f;

    [Header("四向碰撞体配置")]

    [SerializeField]
    private SnailCollision _frontSnailCollision;

    [SerializeField]
    private SnailCollision _upSnailCollision;

    [Header("状态配置")]

    [SerializeField]
    private SnailState _initState = SnailState.REST;

    /// <summary>
    /// Rest, recover, turn and wake durations are in seconds, compared against timer.
    /// </summary>
    [SerializeField]
    private float _restTime = 5.0f;

    [SerializeField]
    private float _recoverTime = 0.5f;

    [SerializeField]
    private float _turnArroundTime = 1.0f;

    [SerializeField]
    private float _firstWakeUpDelay = 1.0f;

    [Header("组件配置")]

    [SerializeField]
    private Rigidbody2D _rigidbody2D;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    [SerializeField]
    private SnailBossTimeLog _timeLog;

    public Collider2D shellCollider;

    [SerializeField]
    private SnailObjectManager _snailObjectManager;

    [SerializeField]
    private Collider2D _headCollider;

    [SerializeField]
    private CameraShake _cameraShake;

    [Header("动画配置")]

    [SerializeField]
    private string _moveNormalAnimName = "Run";

    [SerializeField]
    private string _moveChasingAnimName = "Run";

    [SerializeField]
    private string _restAnimName = "Rest";

    [SerializeField]
    private string _recoverAnimName = "Recover";

    [SerializeField]
    private string _turnArroundAnimName = "TurnArround";

    /// <summary>
    /// Current state; only changed through SwitchState in the shown code.
    /// </summary>
    [HideInInspector]
    public SnailState snailState;

    /// <summary>
    /// Chase targets in arrival order; the first entry is the one chased.
    /// </summary>
    [HideInInspector]
    private List<Transform> _targetList = new List<Transform>();

    /// <summary>
    /// Seconds spent in the current timed state; SwitchState resets it only when called with time
    /// 0.
    /// </summary>
    [HideInInspector]
    public float timer;

    /// <summary>
    /// False only during the initial dormant rest. RestFixedUpdate does not count then, and
    /// UpCollision can wake the snail only then.
    /// </summary>
    [HideInInspector]
    public bool hasInit = true;

    /// <summary>
    /// Facing direction refreshed by CorrectDir from scale and rotation; also handed to the rider
    /// manager.
    /// </summary>
    private Vector2 _dir;

    protected void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitVariable();

        InitCollision();

        InitState();
    }

    private void InitVariable()
    {
        // A static body is never moved by physics; the script repositions the transform itself.
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
    }

    private void InitCollision()
    {
        // Only the front and up sensors are wired; their other events go unheard.
        _frontSnailCollision.FrontCollideEvent += FrontCollision;

        _upSnailCollision.UpCollideEvent += UpCollision;
    }

    public void InitState()
    {
        switch (_initState)
        {
            case SnailState.MOVE_NORMAL:
                // A non-zero time skips SwitchState's same-state early return and starts the
                // animation at normalized time 0.001.
                SwitchState(SnailState.MOVE_NORMAL, 0.001f);
                break;

            case SnailState.MOVE_CHASING:
                SwitchState(SnailState.MOVE_CHASING);
                break;

            case SnailState.REST:
                // Starts the rest animation at its end (normalized time 1) and marks the snail
                // dormant, so it waits for UpCollision instead of counting toward _restTime.
                SwitchState(SnailState.REST, 1.0f);
                hasInit = false;
                break;

            case SnailState.RECOVER:
                SwitchState(SnailState.RECOVER);
                break;

            case SnailState.TURN_ARROUND:
                SwitchState(SnailState.TURN_ARROUND);
                break;

            case SnailState.WAKE_UP:
                SwitchState(SnailState.WAKE_UP);
                break;
        }
    }

    private void FixedUpdate()
    {
        // Every state update is skipped while the time log reports IsLoad.
        if (_timeLog.IsLoad())
        {
            return;
        }

        switch (snailState)
        {
            case SnailState.MOVE_NORMAL:
                MoveNormalFixedUpdate();
                break;

            case SnailState.MOVE_CHASING:
                MoveChsingFixedUpdate();
                break;

            case SnailState.REST:
                RestFixedUpdate();
                break;

            case SnailState.RECOVER:
                RecoverFixedUpdate();
                break;

            case SnailState.TURN_ARROUND:
                TurnArroundFixedUpdate();
                break;

            case SnailState.WAKE_UP:
                WakeUpFixedUpdate();
                break;
        }
    }

    private void MoveNormalFixedUpdate()
    {
        if (snailState != SnailState.MOVE_NORMAL)
        {
            return;
        }

        Move(_moveNormalSpeed);

        // Riders are carried with the same speed and direction the boss just used.
        _snailObjectManager.MoveOtherObjectOnSnail(_moveNormalSpeed, _dir);
    }

    private void MoveChsingFixedUpdate()
    {
        if (snailState != SnailState.MOVE_CHASING)
        {
            return;
        }

        Chasing();

        // Chasing may have switched to TURN_ARROUND or MOVE_NORMAL; riders are carried only if the
        // chase actually continued this frame.
        if (snailState == SnailState.MOVE_CHASING)
            _snailObjectManager.MoveOtherObjectOnSnail(_moveChasingSpeed, _dir);
    }

    private void RestFixedUpdate()
    {
        if (!hasInit)
        {
            return;
        }

        // Example: with _restTime 5 and a 0.02 fixed step, RECOVER starts after about 250 physics
        // steps.
        if (timer >= _restTime)
        {
            SwitchState(SnailState.RECOVER);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    private void RecoverFixedUpdate()
    {
        if (timer >= _recoverTime)
        {
            SwitchState(SnailState.MOVE_CHASING);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    private void TurnArroundFixedUpdate()
    {
        if (timer >= _turnArroundTime)
        {
            // Flip runs while still in TURN_ARROUND, which Flip accepts. MOVE_CHASING then
            // rechecks targets and drops to MOVE_NORMAL if the list is empty.
            Flip();

            SwitchState(SnailState.MOVE_CHASING);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    private void WakeUpFixedUpdate()
    {
        if (timer >= _firstWakeUpDelay)
        {
            // After the wake delay the snail goes through RECOVER to MOVE_CHASING, as after an
            // ordinary rest.
            SwitchState(SnailState.RECOVER);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Front sensor handler. It only acts while moving: solid non-prey colliders make the snail
    /// turn, and Player or Corpse colliders get eaten.
    /// </summary>
    public void FrontCollision(Collider2D collider2D)
    {
        // 自身碰撞
        if (collider2D.gameObject == gameObject)
        {
            return;
        }

        // 将在场景中激活的碰撞体忽略
        if (collider2D.transform.parent && collider2D.transform.parent.gameObject == gameObject)
        {
            return;
        }

        // 忽略火把的碰撞
        if (collider2D.CompareTag("Torch"))
        {
            return;
        }

        if (snailState == SnailState.MOVE_CHASING ||
            snailState == SnailState.MOVE_NORMAL)
        {
            // 路障
            if (!collider2D.CompareTag("Corpse") &&
                !collider2D.CompareTag("Player"))
            {
                // 忽略触发器碰撞体
                if (collider2D.isTrigger)
                {
                    return;
                }

                SwitchState(SnailState.TURN_ARROUND);
            }
            // 猎物
            else
            {
                if (snailState == SnailState.MOVE_CHASING ||
                    snailState == SnailState.MOVE_NORMAL)
                {
                    Eat(collider2D);
                }
            }
        }
    }

    /// <summary>
    /// Wakes the dormant snail only when a Player collider's position is above the shell's top
    /// edge. Example: with the shell top at y=3, a player at y=3.2 wakes it, but one touching the
    /// side at y=2 does not.
    /// </summary>
    public void UpCollision(Collider2D collider2D)
    {
        if (snailState == SnailState.REST)
        {
            if (collider2D.CompareTag("Player") &&
                !hasInit)
            {
                if (collider2D.transform.position.y > shellCollider.bounds.max.y)
                {
                    WakeUp();
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision2D)
    {
        switch (snailState)
        {
            case SnailState.MOVE_NORMAL:
                CollisionMoveNormalState(collision2D);
                break;

            case SnailState.MOVE_CHASING:
                CollisionMoveChasingState(collision2D);
                break;

            case SnailState.REST:
                CollisionRestState(collision2D);
                break;

            case SnailState.RECOVER:
                CollisionRecoverState(collision2D);
                break;

            case SnailState.TURN_ARROUND:
                CollisionTurnArroundState(collision2D);
                break;

            case SnailState.WAKE_UP:
                break;
        }
    }

    private void CollisionMoveNormalState(Collision2D collision2D)
    {
    }

    private void CollisionMoveChasingState(Collision2D collision2D)
    {
    }

    private void CollisionRestState(Collision2D collision2D)
    {
    }

    private void CollisionRecoverState(Collision2D collision2D)
    {
    }

    private void CollisionTurnArroundState(Collision2D collision2D)
    {
    }

    /// <summary>
    /// Time 0 is an ordinary switch: it resets timer, and a switch into the current state only
    /// restarts that timer. Any other time is the normalized animation start point; it forces
    /// re-entry and keeps timer as it was. Example: SwitchState(REST) while already resting just
    /// zeroes timer.
    /// </summary>
    public void SwitchState(SnailState state, float time = 0.0f)
    {
        if (time == 0.0f)
        {
            timer = 0.0f;
            if (snailState == state)
            {
                return;
            }
        }

        snailState = state;

        switch (snailState)
        {
            case SnailState.MOVE_NORMAL:
                InitMoveNormalState(time);
                break;

            case SnailState.MOVE_CHASING:
                InitMoveChasingState(time);
                break;

            case SnailState.REST:
                InitRestState(time);
                break;

            case SnailState.RECOVER:
                InitRecoverState(time);
                break;

            case SnailState.TURN_ARROUND:
                InitTurnArroundState(time);
                break;

            case SnailState.WAKE_UP:
                InitWakeUpState(time);
                break;
        }
    }

    private void InitMoveNormalState(float time)
    {
        animator.Play(_moveNormalAnimName, 0, time);
    }

    private void InitMoveChasingState(float time)
    {
        animator.Play(_moveChasingAnimName, 0, time);
    }

    private void InitRestState(float time)
    {
        animator.Play(_restAnimName, 0, time);
    }

    private void InitRecoverState(float time)
    {
        animator.Play(_recoverAnimName, 0, time);
    }

    private void InitTurnArroundState(float time)
    {
        animator.Play(_turnArroundAnimName, 0, time);
    }

    /// <summary>
    /// Plays the wake sound and holds the last frame of the rest animation; the time argument is
    /// not used.
    /// </summary>
    private void InitWakeUpState(float time)
    {
        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.SNAIL_WAKE);

        animator.Play(_restAnimName, 0, 1.0f);
    }

    /// <summary>
    /// CorrectDir runs first so movement follows the current facing. CheckFlip afterwards may
    /// switch to TURN_ARROUND at a patrol limit.
    /// </summary>
    private void Move(float speed)
    {
        CorrectDir();

        Vector2 pos = transform.position;

        pos += _dir * speed * Time.deltaTime;
        transform.position = pos;

        CheckFlip();
    }

    private void Chasing()
    {
        if (!CheckCanChasing())
        {
            return;
        }

        // The oldest target in the list is chased.
        Transform targetTransform = GetChasingTarget();

        if (!targetTransform)
        {
            // A null first entry falls back to moving at patrol speed.
            Move(_moveNormalSpeed);

            return;
        }

        Vector2 targetPos = targetTransform.position;

        CorrectDir();

        // 大于自身转头
        if ((targetPos.x > transform.position.x && _dir != Vector2.right) ||
            (targetPos.x < transform.position.x && _dir != Vector2.left))
        {
            SwitchState(SnailState.TURN_ARROUND);

            return;
        }

        Move(_moveChasingSpeed);
    }

    private bool CheckCanChasing()
    {
        // 检查追击列表中所有物体是否正确
        for (int i = _targetList.Count - 1; i >= 0; i--)
        {
            // 销毁时情况下删除
            if (!_targetList[i])
            {
                RemoveTarget(i);
            }
        }

        if (_targetList.Count == 0)
        {
            // With no targets left the snail reverts to patrol and does not move this frame.
            SwitchState(SnailState.MOVE_NORMAL);

            return false;
        }

        return true;
    }

    private Transform GetChasingTarget()
    {
        return _targetList[0];
    }

    /// <summary>
    /// A Player's Prisoner is looked up on its root object and a Corpse component on the collider
    /// itself. If either is missing nothing is eaten, no sound plays and the state is kept. After a
    /// meal the snail rests; hasInit is already true by then, so the rest counts down to RECOVER.
    /// </summary>
    private void Eat(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            Prisoner prisoner =
                collider.transform.root.GetComponent<Prisoner>();

            if (!prisoner)
            {
                return;
            }

            prisoner.DieEaten();
        }

        else if (collider.CompareTag("Corpse"))
        {
            Corpse corpse = collider.GetComponent<Corpse>();

            if (!corpse)
            {
                return;
            }

            corpse.TemporaryDestruction();
        }

        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.SNAIL_EAT);

        SwitchState(SnailState.REST);
    }

    /// <summary>
    /// Mirrors the sprite through negative x scale, which CorrectDir reads as the opposite
    /// direction; ignored in REST, RECOVER and WAKE_UP.
    /// </summary>
    private void Flip()
    {
        if (snailState != SnailState.MOVE_NORMAL &&
            snailState != SnailState.MOVE_CHASING &&
            snailState != SnailState.TURN_ARROUND)
        {
            return;
        }

        Vector3 scale = transform.localScale;

        scale.x = -scale.x;

        transform.localScale = scale;
    }

    private void CheckFlip()
    {
        // 无效的巡逻半径表示无限
        if (_maxX == _minX)
        {
            return;
        }

        float posX = transform.position.x;

        // 到达或超过巡逻半径
        if ((_dir.x > 0 && posX >= _maxX) ||
            (_dir.x < 0 && posX <= _minX))
        {
            SwitchState(SnailState.TURN_ARROUND);
        }
    }

    private void FaceTo(Vector2 dir)
    {
        Vector3 scaleVec = transform.localScale;

        if (dir.x >= 0)
        {
            scaleVec.x = Mathf.Abs(scaleVec.x);
        }
        else
        {
            scaleVec.x = -Mathf.Abs(scaleVec.x);
        }

        transform.localScale = scaleVec;
    }

    /// <summary>
    /// Duplicates are ignored, since the hunt range calls this every stay frame. Only the first
    /// target turns patrol into a chase; in other states the list just fills until the timers reach
    /// MOVE_CHASING.
    /// </summary>
    public void AddTarget(Transform t)
    {
        if (_targetList.Contains(t))
        {
            return;
        }

        _targetList.Add(t);

        if (snailState == SnailState.MOVE_NORMAL && _targetList.Count == 1)
        {
            SwitchState(SnailState.MOVE_CHASING);
        }
    }

    /// <summary>
    /// Removing the last target while chasing falls back to patrol.
    /// </summary>
    public void RemoveTarget(Transform t)
    {
        if (!_targetList.Contains(t))
        {
            return;
        }

        _targetList.Remove(t);

        if (snailState == SnailState.MOVE_CHASING && _targetList.Count == 0)
        {
            SwitchState(SnailState.MOVE_NORMAL);
        }
    }

    /// <summary>
    /// Index overload used when pruning destroyed entries; out-of-range indices are ignored.
    /// </summary>
    private void RemoveTarget(int i)
    {
        if (i < 0 || i >= _targetList.Count)
        {
            return;
        }

        _targetList.RemoveAt(i);

        if (snailState == SnailState.MOVE_CHASING && _targetList.Count == 0)
        {
            SwitchState(SnailState.MOVE_NORMAL);
        }
    }

    /// <summary>
    /// Derives _dir from mirrored scale and z rotation. Scale 1 with rotation 0 gives right and
    /// scale -1 with rotation 0 gives left, and a 180 rotation reverses each. Any other combination
    /// leaves _dir as it was, zero before the first match, so Move would not displace the snail.
    /// </summary>
    private void CorrectDir()
    {
        float scale = transform.localScale.x;
        float rot = transform.localEulerAngles.z;

        if (CommonFunction.EqualTo(scale, 1))
        {
            if (CommonFunction.EqualTo(rot, 0))
            {
                _dir = Vector2.right;
            }
            else if (CommonFunction.EqualTo(rot, 180))
            {
                _dir = Vector2.left;
            }
        }
        else if (CommonFunction.EqualTo(scale, -1))
        {
            if (CommonFunction.EqualTo(rot, 0))
            {
                _dir = Vector2.left;
            }
            else if (CommonFunction.EqualTo(rot, 180))
            {
                _dir = Vector2.right;
            }
        }
    }

    /// <summary>
    /// Setting hasInit afterwards lets later rests count down and stops UpCollision from waking it
    /// again.
    /// </summary>
    private void WakeUp()
    {
        SwitchState(SnailState.WAKE_UP);

        _cameraShake.Shake();

        hasInit = true;
    }
}
