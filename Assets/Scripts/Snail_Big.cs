/*
 * Moves a large snail in a straight line, with the direction set by its z rotation and the sign of
 * its x scale. It turns around at patrol bounds taken from _startPoint and _endPoint, or when the
 * front detector reports a collider tagged neither Corpse nor Player. FixedUpdate does nothing
 * while _timeLog.IsLoad() is true; otherwise it straightens the shadow and dispatches on
 * snailState. A collision while moving switches to SHRINK, which plays the shrink animation and
 * counts timer up to _shrinkTime before switching to SHELL. SHELL makes the body dynamic with
 * gravity and disables _collisionObject. SwitchState assigns the state and runs that state's
 * setup.
 */
using UnityEngine;

/// <summary>
/// [巨大化的蜗牛]
/// 注:四个碰撞触发属于独立的碰撞体不要相同的检测逻辑添加到一个碰撞体上[很重要]
/// </summary>
public class Snail_Big : MonoBehaviour
{
    #region 标志
    /// <summary>
    ///     蜗牛的当前状态(标志)所有状态量与它相关
    ///     Move:蜗牛的正常移动状态;
    ///     Shrink:蜗牛的形变状态;
    ///     Shell:蜗牛的壳状态使用Ball效果应对(不用相应);
    /// </summary>
    public enum SnailState
    {
        MOVE,
        SHRINK,
        SHELL
    }
    #endregion

    #region 基础配置

    [Header("基础配置")] [SerializeField] protected float _moveSpeed = 0.5f; //移动速度
    /// <summary>
    /// Defaults to 0, in which case SHRINK moves to SHELL on its first FixedUpdate once timer is
    /// not negative.
    /// </summary>
    [SerializeField] protected float _shrinkTime;

    #endregion
    
    #region 动画配置
    [Header("动画配置")]
    [SerializeField] protected string _walkAnimName = "Walk";
    [SerializeField] protected string _shrinkAnimName = "Shrink";
    #endregion

    #region 碰撞配置
    /// <summary>
    /// Active in MOVE and SHRINK and deactivated in SHELL.
    /// </summary>
    [Header("碰撞配置")]
    //碰撞对象
    [SerializeField] protected GameObject _collisionObject;
    #endregion

    #region 四向碰撞体配置
    [Header("四向碰撞体配置")]
    //四向碰撞体
    [SerializeField] protected SnailCollision _upSnailCollision;
    [SerializeField] protected SnailCollision _downSnailCollision;
    [SerializeField] protected SnailCollision _frontSnailCollision;
    [SerializeField] protected SnailCollision _backSnailCollision;
    #endregion

    #region 巡逻配置
    [Header("巡逻配置")]
    //起始点结束点
    [SerializeField] protected Vector2 _startPoint;
    /// <summary>
    /// Used only to build _minPoint and _maxPoint. When it equals _startPoint, turning at bounds is
    /// turned off; the points are compared with the world position.
    /// </summary>
    [SerializeField] protected Vector2 _endPoint;
    #endregion

    #region 组件配置
    [Header("组件配置")]
    [SerializeField] protected SFPolygon _sfPolygon;
    [SerializeField] protected Rigidbody2D _rigidbody2D;
    [SerializeField] protected SnailBigTimeLog _timeLog;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Transform markTransform;
    #endregion

    #region 对象
    //状态信号:用在状态切换控制的过程中
    [HideInInspector] public SnailState snailState;
    #endregion
    
    #region 进度量
    //通用变量
    [HideInInspector] public float timer;
    #endregion

    #region 行为逻辑量
    //逻辑计算坐标量
    protected Vector2 _minPoint;
    protected Vector2 _maxPoint;
    #endregion

    #region 方向量
    //移动方向
    protected Vector2 _dir;
    #endregion

    #region 公共方法

    protected void Awake()
    {
        Init();
    }

    protected void Init()
    {
        InitVariable();
        InitCollision();
    }

    protected void InitVariable()
    {
        // A static body is not moved by gravity or forces, so MOVE moves the snail by writing
        // transform.position until SHELL makes the body Dynamic.
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
        //min和max位置的计算
        _minPoint = new Vector2(_startPoint.x <= _endPoint.x ? _startPoint.x : _endPoint.x,
            _startPoint.y <= _endPoint.y ? _startPoint.y : _endPoint.y);
        // Takes the component-wise min and max, e.g. start (4,1) and end (2,3) give min (2,1) and
        // max (4,3).
        _maxPoint = new Vector2(_startPoint.x >= _endPoint.x ? _startPoint.x : _endPoint.x,
            _startPoint.y >= _endPoint.y ? _startPoint.y : _endPoint.y);
    }

    /// <summary>
    ///     碰撞初始化
    /// </summary>
    protected virtual void InitCollision()
    {
        // Each detector is optional and a missing one is skipped. Each handler is added once per
        // Init call, so calling Init again adds it again.
        if (_upSnailCollision)
        {
            _upSnailCollision.UpCollideEvent += UpCollision;
        }

        if (_downSnailCollision)
        {
            _downSnailCollision.DownCollideEvent += DownCollision;
        }

        if (_frontSnailCollision)
        {
            _frontSnailCollision.FrontCollideEvent += FrontCollision;
        }

        if (_backSnailCollision)
        {
            _backSnailCollision.BackCollideEvent += BackCollision;
        }
    }

    protected void FixedUpdate()
    {
        // While IsLoad is true, no state logic, movement or shadow reset runs.
        if (_timeLog.IsLoad())
        {
            return;
        }
        CommonFixedUpdate();
    }

    protected void CommonFixedUpdate()
    {
        //影子角度修正
        ResetShadowRotation();
        //根节点状态控制：以状态模式为标准
        switch (snailState)
        {
            case SnailState.MOVE:
                MoveFixedUpdate();
                break;
            case SnailState.SHRINK:
                ShrinkFixedUpdate();
                break;
            case SnailState.SHELL:
                ShellFixedUpdate();
                break;
        }
    }

    #endregion

    #region 三种状态FixedUpdate

    /// <summary>
    ///     蜗牛在行动状态中行为控制脚本[可以随时根据可变化条件切换状态：比如改变方向碰撞到玩家]
    /// </summary>
    protected void MoveFixedUpdate()
    {
        // This guard means a direct call outside MOVE does nothing.
        if (snailState != SnailState.MOVE)
        {
            return;
        }

        Move();
        // The turn check uses the _dir that Move just set, so a flip takes effect on the next
        // FixedUpdate.
        CheckTurnBack();
    }

    /// <summary>
    ///     蜗牛在形变状态中行为控制脚本[计时达到形变时间后切换到壳状态]
    /// </summary>
    protected void ShrinkFixedUpdate()
    {
        if (timer >= _shrinkTime)
        {
            SwitchState(SnailState.SHELL);
        }
        else
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step. Example: 0.02 s steps and
            // _shrinkTime 1 from timer 0 switch after about 51 calls, 50 to accumulate and one to
            // compare.
            timer += Time.deltaTime;
        }
    }

    /// <summary>
    ///     蜗牛在壳状态中行为控制脚本[只能响应球类动物的碰撞，造成自身位置落到地面上了(简单完成即可);]
    /// </summary>
    protected void ShellFixedUpdate()
    {
        //在碰撞事件中完成响应
    }

    /// <summary>
    ///     碰撞检测[对象的碰撞信号]
    /// </summary>
    /// <param name="collision2D"></param>
    protected void OnCollisionEnter2D(Collision2D collision2D)
    {
        // Only a contact while moving triggers SHRINK; in SHRINK and SHELL, collisions do nothing
        // here.
        if (snailState != SnailState.MOVE)
        {
            return;
        }
        SwitchState(SnailState.SHRINK);
    }

    #endregion

    #region 四种侦测碰撞触发事件

    public virtual void FrontCollision(Collider2D collider2D)
    {
        //PS:该触发器不会对自身进行触发
        if (collider2D.gameObject == gameObject)
        {
            return;
        }
        
        //检测碰撞对方非尸体时(转向处理)
        if (!collider2D.CompareTag("Corpse")&& !collider2D.CompareTag("Player"))
        {
            Flip();
        }
    }

    public void BackCollision(Collider2D collider2D)
    {
        
    }

    public void UpCollision(Collider2D collider2D)
    {
        
    }

    public void DownCollision(Collider2D collider2D)
    {
        
    }

    #endregion

    #region 状态切换脚本
    /// <summary>
    /// 状态切换
    /// </summary>
    /// <param name="state"></param>
    /// <param name="time"></param>
    public void SwitchState(SnailState state,float time = 0)
    {
        // The state is assigned before its setup runs, and switching to the current state reruns
        // the setup; for SHRINK that replays the sound and the animation.
        snailState = state;
        switch (snailState)
        {
            case SnailState.MOVE:
                InitMoveState();
                break;
            case SnailState.SHRINK:
                // time is passed as the animator's normalized start time, 0 by default, so the
                // shrink animation can start part way through.
                InitShrinkState(time);
                break;
            case SnailState.SHELL:
                InitShellState();
                break;
        }
    }

    /// <summary>
    ///     切换到正常状态时的影响
    /// </summary>
    protected void InitMoveState()
    {
        // Zero gravity and a Static body undo what ShellFallDown set, so a shell can return to
        // MOVE.
        _rigidbody2D.gravityScale = 0;
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
        _collisionObject.SetActive(true);
        animator.Play(_walkAnimName);
    }

    /// <summary>
    ///     切换到缩小状态时的影响
    /// </summary>
    protected void InitShrinkState(float time)
    {
        // 播放音频
        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.SNAIL_FALL);
        
        _rigidbody2D.gravityScale = 0;
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
        _collisionObject.SetActive(true);
            
        animator.Play(_shrinkAnimName,0,time);
    }

    /// <summary>
    ///     切换到变成贝壳时的影响
    /// </summary>
    protected void InitShellState()
    {
        ShellFallDown();
    }
    #endregion

    #region 通用函数

    /// <summary>
    ///     移动控制
    /// </summary>
    protected void Move()
    {
        // Only the sign of the x scale matters; a zero scale leaves _dir unchanged.
        float direction = transform.localScale.x;
        // localEulerAngles reports 0–360, so -90 reads as 270. Only angles that
        // CommonFunction.EqualTo matches to 0, 90, 180 or 270 update _dir; any other angle keeps
        // the previous _dir, which starts as zero so the snail stays put.
        float z = transform.localEulerAngles.z;

        if (direction > 0)
        {
            if (CommonFunction.EqualTo(z, 0))
            {
                _dir = Vector2.right;
            }
            else if (CommonFunction.EqualTo(z, 90))
            {
                _dir = Vector2.up;
            }
            else if (CommonFunction.EqualTo(z, 180))
            {
                _dir = Vector2.left;
            }
            else if (CommonFunction.EqualTo(z, 270))
            {
                _dir = Vector2.down;
            }
        }
        else if (direction < 0)
        {
            // A mirrored facing reverses each direction, e.g. z 90 with a negative scale walks
            // down.
            if (CommonFunction.EqualTo(z, 0))
            {
                _dir = Vector2.left;
            }
            else if (CommonFunction.EqualTo(z, 90))
            {
                _dir = Vector2.down;
            }
            else if (CommonFunction.EqualTo(z, 180))
            {
                _dir = Vector2.right;
            }
            else if (CommonFunction.EqualTo(z, 270))
            {
                _dir = Vector2.up;
            }
        }

        // 应用运动轨迹
        Vector2 position = transform.position;
        // Example: speed 0.5 with a 0.02 s step moves 0.01 units per call.
        position += _dir * _moveSpeed * Time.deltaTime;
        transform.position = position;
    }

    /// <summary>
    ///     转身条件检测
    /// </summary>
    protected void CheckTurnBack()
    {
        // Equal points give no patrol range, so only the front detector can turn the snail.
        if (_startPoint == _endPoint)
        {
            return;
        }

        Vector2 CurrentPos = transform.position;
        if (_dir == Vector2.up)
        {
            // The flip happens once the limit is reached, and the next Move reverses _dir.
            // Example: passing y 4.01 with max y 4 flips the snail, and the next step goes down.
            if (CurrentPos.y >= _maxPoint.y)
            {
                Flip();
            }
        }
        else if (_dir == Vector2.down)
        {
            if (CurrentPos.y <= _minPoint.y)
            {
                Flip();
            }
        }
        else if (_dir == Vector2.left)
        {
            if (CurrentPos.x <= _minPoint.x)
            {
                Flip();
            }
        }
        else if (_dir == Vector2.right)
        {
            if (CurrentPos.x >= _maxPoint.x)
            {
                Flip();
            }
        }
    }
    
    /// <summary>
    ///     左右转身
    /// </summary>
    protected void Flip()
    {
        Vector3 localScale = transform.localScale;
        // Negating the scale mirrors the sprite and its children, and Move reads the facing from
        // this same sign.
        localScale.x = -localScale.x;
        transform.localScale = localScale;
    }

    /// <summary>
    ///     贝壳状态时的物理开启
    /// </summary>
    protected void ShellFallDown()
    {
        _rigidbody2D.gravityScale = 1;
        _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        // _collisionObject is inactive only in SHELL; MOVE and SHRINK setup turn it back on.
        _collisionObject.SetActive(false);
    }
    
    /// <summary>
    ///     重置影子的rotation值;
    ///     注：如子物体时Sprite-Influence Bone则重置不必要，仍需要影子趴在地上的默认位置;
    ///     如子物体为Sprite-Skin The rotation value of the node object is affected则不能进行以下重置操作;
    /// </summary>
    protected void ResetShadowRotation()
    {
        if (!_sfPolygon)
        {
            return;
        }

        // Resets the world rotation to zero each FixedUpdate, so the shadow stays unrotated
        // whatever the snail's z rotation is.
        _sfPolygon.transform.eulerAngles = Vector3.zero;
    }
    #endregion
}
