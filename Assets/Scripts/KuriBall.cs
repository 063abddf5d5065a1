/*
 * Controls a ball creature moved by physics forces and short ground-layer rays. Every collision
 * callback runs ActionCommand, which casts rays from both side edges; on a hit it points
 * _moveForce away from that side, flips the sprite to match and adds a sideways force. The sign of
 * _moveForce is the shared facing state that ChangeDir, Escape and Jump read. Jump checks the
 * cached ground flag, plays the jump sound and adds _moveForce sideways plus _jumpForce upward.
 * The terrified state doubles _moveForce, BeNormal halves it back, and water entry caps horizontal
 * speed and plays the swim animation.
 */
using UnityEngine;

/// <summary>
///     栗子球
///     1、栗子球具有的行为为跳跃，简单避障，水中游动，遇玩家后受惊吓；
///     2、两个相连栗子球之间不碰撞；
///     3、玩家距离近会开始受惊吓跳动，受惊吓状态会出现在地面和水中，进入受惊吓状态跳动速度为平时两倍；
/// </summary>
public class KuriBall : LittleCreature
{
    #region 组件配置

    [Header("组件配置")] [SerializeField] public SpriteRenderer spriteRenderer;
    [SerializeField] public Animator animator;
    [SerializeField] private Rigidbody2D _rigidbody2D;
    [SerializeField] private Collider2D _collider2D;

    #endregion

    #region 对象

    private Prisoner _prisoner;

    #endregion

    #region 行为配置

    [SerializeField] private LayerMask _whatIsGround;

    [Header("行为配置")] [SerializeField] private float _moveForce = 80; //基础移动力
    [SerializeField] private float _jumpForce = 80; //跳跃的力
    [SerializeField] private float _escapeDistance = 2; //惊吓状态逃离距离
    [SerializeField] [Tooltip("水中最大横向移动速度")] private float _maxWaterSpeedX; //水中最大横向速度

    #endregion

    #region 状态简录
    /// <summary>
    /// CheckGround sets this to true and only Jump clears it, so after landing no ground ray is
    /// cast until the next jump.
    /// </summary>
    private bool _onGround; //投机取巧之处，不检测地面
    #endregion
    
    /// <summary>
    /// Guards the doubling in BeTerrified and the halving in BeNormal so each is applied once per
    /// change, e.g. 80 becomes 160 and then returns to 80.
    /// </summary>
    private bool _isTerrified;

    #region 公共方法

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
    }

    /// <summary>
    ///     发生碰撞
    /// </summary>
    /// <param name="collision2D"></param>
    private void OnCollisionEnter2D(Collision2D collision2D)
    {
        ActionCommand();
    }

    /// <summary>
    ///     持续碰撞
    /// </summary>
    /// <param name="collision2D"></param>
    private void OnCollisionStay2D(Collision2D collision2D)
    {
        ActionCommand();
    }

    /// <summary>
    ///     离开碰撞
    /// </summary>
    /// <param name="collision2D"></param>
    private void OnCollisionExit2D(Collision2D collision2D)
    {
        ActionCommand();
    }

    /// <summary>
    ///     当水中生物进入水中时
    /// </summary>
    public override void EnterWater()
    {
        base.EnterWater();

        // Example: with _maxWaterSpeedX 3 and velocity x -5, x becomes -3 and y is unchanged. If
        // the field is left at 0, any horizontal motion is stopped on entry.
        if (Mathf.Abs(_rigidbody2D.velocity.x) > _maxWaterSpeedX)
        {
            Vector2 velocity = _rigidbody2D.velocity;
            velocity.x = Mathf.Sign(_rigidbody2D.velocity.x) * _maxWaterSpeedX;
            _rigidbody2D.velocity = velocity;
        }

        animator.Play("Swim");
    }

    /// <summary>
    ///     当水中生物离开水中时
    /// </summary>
    public override void ExitWater()
    {
        base.ExitWater();
    }

    /// <summary>
    ///     距离检查
    /// </summary>
    private bool CheckDistance()
    {
        // Ground is required first, so the prisoner lookup and any state change only happen while
        // _onGround is set.
        CheckGround();
        if (!_onGround)
        {
            return false;
        }

        if (!_prisoner && FindObjectOfType<Prisoner>())
        {
            _prisoner = FindObjectOfType<Prisoner>();
        }
        else if (!_prisoner)
        {
            return false;
        }

        Vector2 sourcePos = _prisoner.transform.position;
        float distance = Vector2.Distance(sourcePos, transform.position);
        if (distance <= _escapeDistance)
        {
            // Inside _escapeDistance the ball plays Terrified and faces the prisoner. Outside,
            // BeNormal restores the force but does not change the animation.
            BeTerrified();
            return true;
        }

        BeNormal();
        return false;
    }

    /// <summary>
    ///     是否在地面上
    /// </summary>
    private void CheckGround()
    {
        if (_onGround)
        {
            return;
        }

        // 射线发出的起始位置
        Vector2 _Dcenter = _collider2D.bounds.center;
        // The ray starts at the bottom edge of the bounds, so only ground within 0.05 units below
        // the collider counts.
        _Dcenter.y -= _collider2D.bounds.extents.y;

        // 向下方发出射线,得到下方的地面状态(距离本物体底部0.05作为判断距离)
        RaycastHit2D _downHit = Physics2D.Raycast(_Dcenter, Vector2.down, 0.05f, _whatIsGround);

        // 画出射线的可视化线,以便于观察射线情况
        Debug.DrawLine(_Dcenter, new Vector3(_Dcenter.x, _Dcenter.y - 0.05f), Color.red, 1);

        if (_downHit)
        {
            _onGround = true;
        }
    }

    /// <summary>
    ///     遇到敌人惊吓
    /// </summary>
    private void BeTerrified()
    {
        if (_isTerrified)
        {
            return;
        }

        _isTerrified = true;
        animator.Play("Terrified");
        // Multiplies whatever sign _moveForce currently has, so the direction is kept and only the
        // magnitude doubles.
        _moveForce *= 2;
        // Turns only the sprite toward the prisoner; _moveForce keeps its sign, so the next Jump's
        // ChangeDir reorients the sprite from _moveForce.
        ChangeDir(_prisoner.transform.position);
    }

    /// <summary>
    /// 恢复正常状态
    /// </summary>
    private void BeNormal()
    {
        if (!_isTerrified)
        {
            return;
        }
        _isTerrified = false;
        _moveForce /= 2;
    }

    /// <summary>
    ///     执行自动控制的指令
    /// </summary>
    private void ActionCommand()
    {
        // 射线发出的起始位置
        Vector2 _Rextents = _collider2D.bounds.extents;
        Vector2 _Rcenter = _collider2D.bounds.center;
        _Rcenter.x += _Rextents.x;

        Vector2 _Lcenter = _collider2D.bounds.center;
        _Lcenter.x -= _Rextents.x;

        // 对左侧和右侧发出射线,得到左侧和右侧的地面状态(0.05作为判断距离)
        RaycastHit2D _rightHit = Physics2D.Raycast(_Rcenter, Vector2.right, 0.05f, _whatIsGround);
        RaycastHit2D _leftHit = Physics2D.Raycast(_Lcenter, Vector2.left, 0.05f, _whatIsGround);

        if (_rightHit || _leftHit)
        {
            // A right hit makes the force negative, pushing left; a left-only hit makes it
            // positive. When both sides hit, the right hit wins and the push goes left.
            _moveForce = _rightHit ? -Mathf.Abs(_moveForce) : Mathf.Abs(_moveForce);
            ChangeDir();
            // Stay calls this every physics step while touching, so the push repeats as long as a
            // side ray still finds ground.
            _rigidbody2D.AddForce(new Vector2(_moveForce, 0));
        }
    }

    /// <summary>
    ///     改变方向
    /// </summary>
    private void ChangeDir()
    {
        Vector3 localScale = transform.localScale;
        // A zero force counts as facing right.
        if (_moveForce >= 0)
        {
            localScale.x = Mathf.Abs(localScale.x);
        }
        else
        {
            localScale.x = -Mathf.Abs(localScale.x);
        }
        transform.localScale = localScale;
    }

    /// <summary>
    /// 改变方向
    /// </summary>
    /// <param name="pos"></param>
    private void ChangeDir(Vector2 pos)
    {
        Vector3 localScale = transform.localScale;
        // A position with equal x counts as right.
        if (pos.x >= transform.position.x)
        {
            localScale.x = Mathf.Abs(localScale.x);
        }else
        {
            localScale.x = -Mathf.Abs(localScale.x);
        }
        
        transform.localScale = localScale;
    }

    /// <summary>
    /// 逃离玩家
    /// </summary>
    public void Escape()
    {
        // Requires _prisoner to be cached already, as CheckDistance does. It points _moveForce
        // away from the prisoner and flips the sprite to match, but adds no force itself.
        if (_prisoner.transform.position.x >= transform.position.x)
        {
            _moveForce = -Mathf.Abs(_moveForce);
        }
        else
        {
            _moveForce = Mathf.Abs(_moveForce);
        }

        ChangeDir();
    }

    /// <summary>
    ///     跳跃
    /// </summary>
    public void Jump()
    {
        CheckGround();
        if (!_onGround)
        {
            return;
        }
        
        // 播放音频
        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.BALL_JUMP);
        
        // Cleared before the force is applied, so another Jump must first find ground again within
        // 0.05 below the collider.
        _onGround = false;
        ChangeDir();
        // The horizontal part carries the current sign of _moveForce, and the ChangeDir call just
        // before keeps the sprite facing the way the jump goes.
        _rigidbody2D.AddForce(new Vector2(_moveForce, _jumpForce));
    }

    #endregion
}
