/*
 * Dog passes each Unity lifecycle and physics callback to a DogStateManager, handing itself over
 * so that states can read its components and tuning values through the Get_ accessors. Awake fills
 * in any missing Rigidbody2D and SpriteRenderer references, caches the Collider2D and plays the
 * entering animation. PrisonerInRange and PrisonerOutRange move the dog between chasing and idle
 * through SwitchState.
 */
using UnityEngine;

public class Dog : MonoBehaviour
{
    //////////////////////////////
    /// 组件配置

    [Header("组件配置")]

    public Rigidbody2D rigidbody2D;

    public SpriteRenderer spriteRenderer;

    private Collider2D _collider2D;

    [SerializeField]
    private LayerMask _whatIsGround;

    //////////////////////////////
    /// 狗运动属性配置

    [Header("狗运动属性配置")]

    // 移动速度
    [SerializeField]
    private float _moveSpeed = 3;
    // 跳跃速度
    [SerializeField]
    private float _jumpSpeed = 5;

    //////////////////////////////
    /// 狗判定属性配置

    [Header("狗判定属性配置")]

    // 找到食物进入咀嚼状态的时间
    [SerializeField]
    private float _eatTime = 3;

    //////////////////////////////
    /// 动画配置

    [Header("动画配置")]

    // 开始动画
    [SerializeField]
    private string _enteringAnimName = "Dog_Entering_Anim";
    [SerializeField]
    private Animator _animator;

    // 狗的状态管理器
    private DogStateManager _stateManager = new DogStateManager();

    public float Get_eatTime()
    {
        return _eatTime;
    }

    public LayerMask Get_whatIsGround()
    {
        return _whatIsGround;
    }

    public Collider2D Get_collider2D()
    {
        return _collider2D;
    }

    public float Get_moveSpeed()
    {
        return _moveSpeed;
    }

    public float Get_jumpSpeed()
    {
        return _jumpSpeed;
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        InitComponent();
        InitStateManager();
    }

    private void InitComponent()
    {
        // References assigned in the Inspector win; GetComponent only fills the ones left empty,
        // while _collider2D is always looked up.
        if(!rigidbody2D)
        {
            rigidbody2D = GetComponent<Rigidbody2D>();
        }

        if(!spriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        _collider2D = GetComponent<Collider2D>();
    }

    /// <summary>
    /// 初始化状态管理器
    /// </summary>
    private void InitStateManager()
    {
        // Requires _animator to be assigned in the Inspector; the clip is played by its name
        // string.
        _animator.Play(_enteringAnimName);
    }

    void Update()
    {
        // Each callback only forwards to the state manager with this Dog as context, so all
        // behaviour lives in the current state.
        _stateManager.OnUpdate(this);
    }

    void FixedUpdate()
    {
        _stateManager.OnFixUpdate(this);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        _stateManager.CollisionEnter(this, collision);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        _stateManager.CollisionStay(this, collision);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        _stateManager.CollisionExit(this, collision);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        _stateManager.TriggerEnter(this, collider);
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        _stateManager.TriggerStay(this, collider);
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        _stateManager.TriggerExit(this, collider);
    }

    /// <summary>
    /// 使用状态管理器
    /// </summary>
    private void RunStateManager()
    {
        // Hands this Dog to the state manager's own initialisation.
        _stateManager.Init(this);
    }

    /// <summary>
    /// 当角色进入狗的范围
    /// </summary>
    public void PrisonerInRange()
    {
        // If the dog is already chasing, in the air or on the ground, it keeps that state, so
        // re-entering range does not reset the chase; otherwise chasing starts in CHASING_AIR.
        if (_stateManager.GetState() == DogStateManager.DogStateEnum.CHASING_AIR
            || _stateManager.GetState() == DogStateManager.DogStateEnum.CHASING_GROUND)
        {
            return;
        }

        SwitchState(DogStateManager.DogStateEnum.CHASING_AIR);
    }

    /// <summary>
    /// 当角色离开狗的范围
    /// </summary>
    public void PrisonerOutRange()
    {
        // Leaving range always returns the dog to IDLE, whatever its current state.
        SwitchState(DogStateManager.DogStateEnum.IDLE);
    }

    /// <summary>
    /// 切换到指定状态
    /// </summary>
    /// <param name="dogState"></param>
    public void SwitchState(DogStateManager.DogStateEnum dogState)
    {
        _stateManager.SwitchState(this, dogState);
    }
}
