/*
 * Moves a small swimming creature with impulses along its facing, which is the sign of its x scale
 * and is mirrored in _direction. Update runs a timer and, each time it reaches a random cycle
 * drawn from the min–max range, flips the facing and zeroes horizontal velocity. Any collision
 * enter, stay or exit also flips it; _isChangeDirection blocks further flips until a coroutine
 * clears it after _changeDirectionTime seconds. SwimForward and FloatUp are the public entry
 * points that apply impulses using _direction and the force settings.
 */
using System;
using UnityEngine;

/// <summary>
/// 游动的小水母
/// </summary>
public class JellyFish : MonoBehaviour
{
    #region 组件配置

    [Header("组件配置")] [SerializeField] private Rigidbody2D _rigidbody2D;
    [SerializeField] private Collider2D _collider2D;

    #endregion


    #region 行为配置

    [SerializeField] private float _moveForce; //移动力度
    [SerializeField] private float _maxSpeed; //最大移动速度
    [Header("属性配置")] [SerializeField] private float _minFloatForce = 0.7f; //最小上浮力
    [SerializeField] private float _maxFloatForce = 0.8f; //最大上浮力
    [SerializeField] private LayerMask _whatIsBarrier; //障碍物层级
    [SerializeField] private float _minAutoChangeDirectionCycle = 5; //最小改变方向时间周期
    [SerializeField] private float _maxAutoChangeDirectionCycle = 10; //最大改变方向时间周期
    [SerializeField] private float _escapeDistance = 2; //逃离距离

    #endregion

    #region 行为逻辑量

    /// <summary>
    /// It is 0 until InitDirection runs, and at 0 SwimForward adds no horizontal force. Mathf.Sign
    /// returns 1 for a zero scale, so after init the value is always -1 or 1.
    /// </summary>
    private float
        _direction; //方向信号( -1 为左, 1 为右);需要在初始化方法中赋值的逻辑量,Unity编辑器中也赋过初值依然会报出错误,小心(不通用);

    /// <summary>
    /// Stays true for _changeDirectionTime seconds after a collision flip. During that time it
    /// blocks both collision flips and the timed flip, so contacts in consecutive frames cannot
    /// flip the creature back and forth.
    /// </summary>
    private bool _isChangeDirection;
    private float _changeDirectionTime = 2;

    private float _autoChangeDirectionCycle;
    private float _autoChangeDirectionTimer;

    #endregion

    #region 对象

    private Prisoner _prisoner;

    #endregion

    #region 公共方法

    private void Awake()
    {
        Initialize();
    }

    private void Update()
    {
        // Example: with a cycle of 7.3 s drawn from 5–10, the flip happens on the first frame the
        // accumulated time reaches 7.3. The timer then restarts at 0 and a new cycle is drawn.
        if (_autoChangeDirectionTimer >= _autoChangeDirectionCycle)
        {
            AutoChangeDirection();
            // The reset runs even when AutoChangeDirection returned early during a collision flip
            // window, so that cycle's timed flip is dropped rather than delayed.
            _autoChangeDirectionTimer = 0;
            _autoChangeDirectionCycle = UnityEngine.Random.Range(_minAutoChangeDirectionCycle, _maxAutoChangeDirectionCycle);
        }

        _autoChangeDirectionTimer += Time.deltaTime;
    }

    private void Initialize()
    {
        InitDirection();
        InitVariable();
    }

    private void InitDirection()
    {
        _direction = Mathf.Sign(transform.localScale.x);
    }

    private void InitVariable()
    {
        _isChangeDirection = false;
        _autoChangeDirectionTimer = 0;
        _autoChangeDirectionCycle = UnityEngine.Random.Range(_minAutoChangeDirectionCycle, _maxAutoChangeDirectionCycle);
    }

    /// <summary>
    /// Enter, Stay and Exit all request a flip, so one contact flips at most once per
    /// _changeDirectionTime window and flips again each time the window ends while contact lasts.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision2D)
    {
        ChangeDirection();
    }

    private void OnCollisionStay2D(Collision2D collision2D)
    {
        ChangeDirection();
    }

    private void OnCollisionExit2D(Collision2D collision2D)
    {
        ChangeDirection();
    }

    private void FindBarrier()
    {
        // 射线发出的起始位置
        Vector2 _Rextents = _collider2D.bounds.extents;
        // Ray origins sit on the left and right edges of the collider bounds at its vertical
        // centre, so the 0.05 rays only reach barriers nearly touching the sides.
        Vector2 _Rcenter = _collider2D.bounds.center;
        _Rcenter.x += _Rextents.x;

        Vector2 _Lcenter = _collider2D.bounds.center;
        _Lcenter.x -= _Rextents.x;

        // 对左侧和右侧发出射线,得到左侧和右侧的障碍物状态(0.05作为判断距离)
        RaycastHit2D _rightHit = Physics2D.Raycast(_Rcenter, Vector2.right, 0.05f, _whatIsBarrier);
        RaycastHit2D _leftHit = Physics2D.Raycast(_Lcenter, Vector2.left, 0.05f, _whatIsBarrier);

        if (_rightHit || _leftHit)
        {
            ChangeDirection();
        }
    }

    private void ChangeDirection()
    {
        // 改变方向信号开启时不响应
        if (_isChangeDirection)
        {
            return;
        }

        _isChangeDirection = true;

        // 根据Ruri的当前朝向改变scale的x缩放,转变朝向
        Vector3 scalevec = transform.localScale;
        scalevec.x *= -1;
        transform.localScale = scalevec;

        // 使用Mathf.Sign(数值根据正负返回相应的数值),让数值进行翻转赋给Ruri的方向信号控制信号
        _direction = Mathf.Sign(transform.localScale.x);

        // 等待若干时间后,恢复响应方向信号
        StartCoroutine(ResetChangeDirectionSignal());
    }

    private void AutoChangeDirection()
    {
        if (_isChangeDirection)
        {
            return;
        }

        // Horizontal velocity is zeroed before the flip so existing momentum does not carry the
        // creature against its new facing. Vertical velocity is kept.
        Vector3 scalevec = _rigidbody2D.velocity;
        scalevec.x = 0;
        _rigidbody2D.velocity = scalevec;

        // 根据Ruri的当前朝向改变scale的x缩放,转变朝向
        scalevec = transform.localScale;
        scalevec.x *= -1;
        transform.localScale = scalevec;

        // 使用Mathf.Sign(数值根据正负返回相应的数值),让数值进行翻转赋给Ruri的方向信号控制信号
        _direction = Mathf.Sign(transform.localScale.x);
    }

    private void EscapeChangeDirection(float direction)
    {
        // 根据Ruri的当前朝向改变scale的x缩放,转变朝向
        Vector3 scalevec = transform.localScale;
        // Velocity is cleared only when the requested side differs from the current facing. The
        // scale's magnitude is kept and only its sign is taken from direction.
        if (direction != Mathf.Sign(scalevec.x))
        {
            Vector3 velocity = _rigidbody2D.velocity;
            velocity.x = 0;
            _rigidbody2D.velocity = velocity;
        }

        scalevec.x = direction * Mathf.Abs(scalevec.x);
        transform.localScale = scalevec;

        // 使用Mathf.Sign(数值根据正负返回相应的数值),让数值进行翻转赋给Ruri的方向信号控制信号
        _direction = Mathf.Sign(transform.localScale.x);
    }

    public void SwimForward()
    {
        // The cap only decides whether to add another impulse, so speed can end up above _maxSpeed
        // by what one impulse adds. It compares absolute speed, so fast movement the other way
        // also blocks the push.
        if (Mathf.Abs(_rigidbody2D.velocity.x) < _maxSpeed)
        {
            _rigidbody2D.AddForce(Vector2.right * _moveForce * _direction, ForceMode2D.Impulse);
        }
    }

    public void FloatUp()
    {
        float _floatForce = UnityEngine.Random.Range(_minFloatForce, _maxFloatForce);
        _rigidbody2D.AddForce(Vector2.up * _floatForce, ForceMode2D.Impulse);
    }

    public void FloatUp(float floatForce)
    {
        _rigidbody2D.AddForce(Vector2.up * floatForce, ForceMode2D.Impulse);
    }

    private bool CheckDistance()
    {
        // Caches the first Prisoner found, and the scene search only runs while none is cached.
        // Unity's object bool is false for a destroyed object, so a destroyed cache triggers a new
        // search. It returns false when no Prisoner exists.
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
        // The escape side is away from the prisoner: a prisoner with greater x gives -1, otherwise
        // 1, including equal x.
        float otherDirection = sourcePos.x > transform.position.x ? -1 : 1;
        if (distance <= _escapeDistance)
        {
            EscapeChangeDirection(otherDirection);
            return true;
        }

        return false;
    }

    #endregion

    #region 协程方法

    private System.Collections.IEnumerator ResetChangeDirectionSignal()
    {
        yield return new WaitForSeconds(_changeDirectionTime);
        _isChangeDirection = false;
    }

    #endregion
}
