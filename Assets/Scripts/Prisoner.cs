/*
 * Unity component for a player-driven prisoner character that hands its behaviour to a
 * StateManager and adds its own cliff, water, wind and display handling. Awake creates the state
 * manager before Init, so overridden Init steps can already query state. Init then runs four steps
 * in order: components, variables, audio listener and sound events. Physics callbacks, per-frame
 * updates, movement, jumping, escape, spawning and every kind of death are forwarded to the state
 * manager with this prisoner. The cliff check, the water and damp handlers and the Dry coroutine
 * all edit _idleAnimationList, and RandomIdleAnimation picks the next idle expression from that
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;
using SplatterSystem;


/// <summary>
/// 囚犯独有状态
/// </summary>
/// 
public class Prisoner : MonoBehaviour
{
    #region 设置项
    /// <summary>
    /// _debugState is only read through Get_debugState here; the collision and trigger flags turn
    /// on name logging in the matching Enter and Exit callbacks.
    /// </summary>
    [Header("Debug部分")]
    [SerializeField] protected bool _debugState = false; //是否显示Debug状态
    [SerializeField] protected bool _debugCollision = false; //是否显示Debug碰撞
    [SerializeField] protected bool _debugTrigger = false; //是否显示Debug触发

    /// <summary>
    /// InitVariable calls Init(gameObject) and StartNewPath on this, so it must be assigned before
    /// Awake.
    /// </summary>
    [Header("移动轨迹")]
    [SerializeField] protected PrisonerMovingPath _movingPath;  //移动轨迹类

    /// <summary>
    /// Both the cliff raycast and the ground overlap box in OffsetFrictionFixedUpdate filter on
    /// this mask, so a corpse is only pushed if its layer is included.
    /// </summary>
    [Header("地面检测")] //当囚犯与下数Layer进行碰撞的时候，认为囚犯与地面碰撞
    [SerializeField] protected LayerMask _whatIsGround = 0;

    [Header("跳跃配置")]
    [Tooltip("跳跃力")]
    [SerializeField] protected float _jumpForce = 320.0f;
    [Tooltip("起跳速度")]
    [SerializeField] protected float _jumpVelocity = 6.4f;
    [SerializeField] protected float _jumpMaxSpeed = 6.4f;

    [Header("死亡配置")]
    [Tooltip("尸体")]
    [SerializeField] protected Corpse _corpsePrefab;
    [Tooltip("不死")]
    [SerializeField] public bool athanasy = false;

    [Header("火炬配置")]
    [Tooltip("火炬Prefab")]
    [SerializeField] protected GameObject _torchPrefab;

    /// <summary>
    /// Every entry must spell a member of IdleAnimation, because RandomIdleAnimation parses it with
    /// Enum.Parse; "CLIFF" and "DAMP" are added and removed at runtime.
    /// </summary>
    [Header("表情列表")]
    [Tooltip("空闲表情")]
    [SerializeField] private List<string> _idleAnimationList = new List<string>();

    /// <summary>
    /// Seconds the Dry coroutine waits before the prisoner stops being damp and "DAMP" leaves the
    /// idle list.
    /// </summary>
    [Tooltip("干燥时间")]
    [SerializeField] protected float _dryTime = 3.0f;

    /// <summary>
    /// The cliff ray starts _cliffXOffset ahead in the facing direction and 0.25 below the pivot,
    /// then runs down for _cliffHeight; facing right at (10, 5) it goes from (10.25, 4.75) down to
    /// y = 1.75.
    /// </summary>
    [Header("悬崖表情配置")]
    [Tooltip("X轴偏移")]
    [SerializeField] private float _cliffXOffset = 0.25f;
    [Tooltip("悬崖高度")]
    [SerializeField] private float _cliffHeight = 3.0f;
    /// <summary>
    /// When on, CheckHeightFixedUpdate writes the ray into _cliffRayLineRenderer each physics step.
    /// </summary>
    [Tooltip("是否画出高度检测射线")]
    [SerializeField] private bool _drawCheckCliffLine = false;

    [Header("组件配置")]
    public Rigidbody2D rigidbody2D;
    public Collider2D collider2D;
    public GameObject oxygenBar;
    public GameObject myTorch;
    public Animator animator;
    public Control control;
    public SpriteRenderer spriteRenderer;
    public PrisonerSkinManager prisonerSkinManager;
    /// <summary>
    /// While present and reporting IsLoad, Update and FixedUpdate skip all state, cliff and
    /// friction processing.
    /// </summary>
    [SerializeField] private PrisonerTimeLog _timeLog;
    public PrisonerFrictionManager frictionManager;
    /// <summary>
    /// Stopped on EnterWater and restarted on ExitWater.
    /// </summary>
    [SerializeField] private ParticleSystem breathParticle;

    [Header("摩擦力偏移配置")]
    [Tooltip("摩擦力偏移")]
    [SerializeField] private float _frictionOffset = 10.0f;
 
    /// <summary>
    /// Added at runtime in InitComponent and used only to visualise the cliff ray.
    /// </summary>
    private LineRenderer _cliffRayLineRenderer;

    /// <summary>
    /// Move and Jump return early while this is false.
    /// </summary>
    public bool canControl = true;

    /// <summary>
    /// Armed while the cliff ray hits ground and cleared once the CLIFF idle has been forced, so
    /// that animation restarts once per arrival at an edge.
    /// </summary>
    private bool _isFirstGettingCliff = false;

    static public bool IsShowMovingPath = false;
    #endregion



    #region 变量部分
    [HideInInspector] public GameObject slopeObject = null;

    [HideInInspector] public Text prisonerNameText = null;
    [HideInInspector] public string prisonerName;

    [HideInInspector] public Text prisonerChargeNameText = null;
    [HideInInspector] public string prisonerChargeName;

    [HideInInspector] public Image prisonerPhoto = null;
    
    /// <summary>
    /// Filled to _maxOxygen in InitVariable.
    /// </summary>
    [HideInInspector] public float currOxygen; //当前氧气

    [HideInInspector] public bool isJumping;  //是否正在跳跃

    [HideInInspector] public bool onRope; //是否挂在Rope上

    /// <summary>
    /// Found with FindObjectOfType, so it is null when the scene has no MeshSplatterManager.
    /// </summary>
    protected MeshSplatterManager _meshSplatterManager; //脚印

    [HideInInspector] public Vector2 PreVelocity; //上一帧速度

    /// <summary>
    /// Half-extents of the collider; the width also includes _checkWallDistance, so a box 0.6 wide
    /// and 1.2 tall gives 0.4 and 0.6.
    /// </summary>
    protected float _collisionWidth; //囚犯碰撞盒宽度 
    protected float _collisionHeight; //囚犯碰撞盒高度
    protected const float _RaycastDistance = 0.05f; //射线长度

    /// <summary>
    /// OffsetFrictionFixedUpdate uses this centre and size as the overlap box that finds corpses
    /// underfoot.
    /// </summary>
    [HideInInspector] public Vector2 _groundedSize; //地面检测尺寸
    [HideInInspector] public Vector2 _groundedPoint; //地面检测坐标
    [HideInInspector] public RaycastHit2D raycastLeft; //向左射线
    [HideInInspector] public RaycastHit2D raycastRight; //向右射线
    /// <summary>
    /// Created in Awake; every physics callback, update, move, jump, death and spawn request is
    /// passed to it with this prisoner.
    /// </summary>
    protected StateManager _stateManager; //状态管理器

    [HideInInspector] public List<GameObject> StandOnObject = new List<GameObject>();
    [HideInInspector] public GameObject ropeObject;               //绳子对象
    [HideInInspector] public Vector3 ropeAngle;                   //绳子角度

    /// <summary>
    /// Set and cleared by EnterWindZone/ExitWindZone, EnterWater/ExitWater, and Damp/Dry.
    /// </summary>
    protected bool _isInWindZone;                //是否处于风区
    protected bool _isInWater;                   //是否处于水中
    protected bool _isDamp;                      //是否潮湿
    protected FakeLiquid _fakeLiquid;            //假液体
    #endregion

    #region 常量部分 
    /// <summary>
    /// These are static, so a change to any of them affects every prisoner instance at once.
    /// </summary>
    protected static float _speed = 2.4f;             //当前速度
    protected static float _maxSpeed = 2.4f;          //最大速度
    protected static float _startSpeed = 0.5f;        //启动速度
    protected static float _acceleration = 1.0f;      //加速度
    protected static float _moveForce = 60.0f;        //移动速度

    protected static float _moveRopeForce = 10.0f;    //抓住绳子移动速度

    /// <summary>
    /// Delay before LeaveRope clears onRope through Invoke.
    /// </summary>
    protected static float _ropeTime = 0.2f;           //离开绳子时间，仅仅用于物体关闭碰撞器找不到绳子部分使用

    protected static float _hitRecoverTime = 1.0f;   //受击僵直时间

    protected static float _groundedSizeOff = -0.03f; //地面检测尺寸偏移

    /// <summary>
    /// Returned by the virtual Get_dieVelocity, which Prisoner_LvRoom overrides with 99999.
    /// </summary>
    protected static float _dieVelocity = 8.4f;       //死亡最小速度
    
    /// <summary>
    /// Added to the collider half-width in UpdateCollisionInformation.
    /// </summary>
    protected static float _checkWallDistance = 0.1f; //检测是否碰到墙壁

    [HideInInspector] public bool hasOverSpeed;         //是否已经超速过了
    #endregion



    #region 事件定义
    /// <summary>
    /// InitEvent binds each event to AudioSystem's Play, and the matching public *Event method
    /// raises it with this object and an event type.
    /// </summary>
    protected event EventBase.EventDelegate _landEvent; //着地事件
    protected event EventBase.EventDelegate _swimEvent; //游泳事件
    protected event EventBase.EventDelegate _walkEvent; //走动事件
    protected event EventBase.EventDelegate _jumpEvent; //跳跃事件
    protected event EventBase.EventDelegate _overSpeedEvent; //超速事件
    protected event EventBase.EventDelegate _dieFallenEvent; //坠落死亡事件
    protected event EventBase.EventDelegate _dieFrozenEvent; //冷冻死亡事件
    protected event EventBase.EventDelegate _dieDrownEvent; //掉入水中死亡事件
    protected event EventBase.EventDelegate _dieWeaponEvent; //兵器死亡去死

    /// <summary>
    /// The ordinal is the float written to the animator's "IdleState", for example DAMP gives 0 and
    /// CLIFF gives 5.
    /// </summary>
    public enum IdleAnimation { DAMP, BLINK, EAT, SHIVER, LOOK, CLIFF };
    #endregion

    #region 接口部分
    /// <summary>
    /// Read-only accessors that let other code reach the serialized and static tuning values.
    /// </summary>
    public bool Get_debugState() { return _debugState; }
    public PrisonerMovingPath Get_movingPath() { return _movingPath; }
    public LayerMask Get_WhatIsGrounded() { return _whatIsGround; }
    public Corpse Get_corpsePrefab() { return _corpsePrefab; }
    public GameObject Get_torchPrefab() { return _torchPrefab; }
    public float Get_jumpForce() { return _jumpForce; }
    public float Get_jumpVelocity() { return _jumpVelocity; }
    public float Get_jumpMaxSpeed() { return _jumpMaxSpeed; }
    public float Get_speed() { return _speed; }
    public float Get_maxSpeed() { return _maxSpeed; }
    public float Get_startSpeed() { return _startSpeed; }
    public float Get_acceleration() { return _acceleration; }
    public float Get_moveForce() { return _moveForce; }
    public float Get_moveRopeForce() { return _moveRopeForce; }
    public float Get_hitRecoverTime() { return _hitRecoverTime; }
    public float Get_groundedSizeOff() { return _groundedSizeOff; }
    /// <summary>
    /// Virtual so that subclasses can change the velocity threshold.
    /// </summary>
    public virtual float Get_dieVelocity() { return _dieVelocity; }

    /// <summary>
    /// Backed by the serialized oxygen fields declared at the end of the class.
    /// </summary>
    public float Get_maxOxygen() { return _maxOxygen; }
    public float Get_recoverOxygenPerSecond() { return _recoverOxygenPerSecond; }

    public MeshSplatterManager Get_meshSplatterManager() { return _meshSplatterManager; }
    public float Get_collisionWidth() { return _collisionWidth; }
    public float Get_collisionHeight() { return _collisionHeight; }
    public float Get_RaycastDistance() { return _RaycastDistance; }

    public bool Get_isInWindZone() { return _isInWindZone; }
    public bool Get_isInWater() { return _isInWater; }

    public FakeLiquid Get_fakeLiquid() { return _fakeLiquid; }

    /// <summary>
    /// 初始化
    /// </summary>
    protected void Awake()
    {
        // Created before Init because overrides such as Prisoner_LvRoom.Init reach GetCurrentState
        // through ShowNewPrisoner.
        _stateManager = new StateManager();
        Init();
    }

    public void Start()
    {

    }

    /// <summary>
    /// 初始化参数
    /// </summary>
    protected virtual void Init()
    {
        //组件初始化
        InitComponent();

        //变量初始化
        InitVariable();

        //初始化声音监听
        InitAudioListener();

        //事件
        InitEvent();
    }

    /// <summary>
    /// 组件初始化
    /// </summary>
    protected virtual void InitComponent()
    {
        //获取脚印身上的脚印设置碰撞
        _meshSplatterManager = GameObject.FindObjectOfType<MeshSplatterManager>();

        //摩擦力管理器初始化
        frictionManager.Init(this);

        //悬崖检测射线的绘制
        _cliffRayLineRenderer = gameObject.AddComponent<LineRenderer>();
        // Each prisoner gets its own material for the cliff debug line, made from a shader looked
        // up by name.
        _cliffRayLineRenderer.material = new Material(Shader.Find("Sprites/SFSoftShadow"));
        // The debug line is drawn as wide as the short raycast distance.
        _cliffRayLineRenderer.startWidth = _RaycastDistance;
        _cliffRayLineRenderer.endWidth = _RaycastDistance;
    }

    /// <summary>
    /// 变量初始化
    /// </summary>
    protected virtual void InitVariable()
    {
        //初始化氧气
        currOxygen = _maxOxygen;
        // The prisoner starts dry-land state with a full tank.
        _isInWater = false; //不在水中

        // The oxygen bar starts hidden.
        if (oxygenBar && oxygenBar.activeInHierarchy)
            oxygenBar.SetActive(false);

        //碰撞信息更新
        UpdateCollisionInformation();

        //移动轨迹设置开始
        _movingPath.Init(gameObject);
        // The path is started after it is bound to this object.
        _movingPath.StartNewPath();

        //避免物体的旋转
        rigidbody2D.freezeRotation = true;
    }

    /// <summary>
    /// 初始化声音监听
    /// </summary>
    protected virtual void InitAudioListener()
    {
        // Moves the scene's AudioListener under the prisoner so sound is heard from its position;
        // each instance that runs this takes the listener over, and Prisoner_Second skips it.
        AudioListener audioListener = GameObject.FindObjectOfType<AudioListener>();
        audioListener.transform.SetParent(transform);
        audioListener.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// 事件初始化
    /// </summary>
    protected virtual void InitEvent()
    {
        // Init runs once per Awake, so each handler is added a single time.
        _landEvent += AudioSystem.GetInstance().Play;
        _swimEvent += AudioSystem.GetInstance().Play;
        _walkEvent += AudioSystem.GetInstance().Play;
        _jumpEvent += AudioSystem.GetInstance().Play;

        _overSpeedEvent += AudioSystem.GetInstance().Play;

        _dieFallenEvent += AudioSystem.GetInstance().Play;
        _dieFrozenEvent += AudioSystem.GetInstance().Play;
        _dieDrownEvent += AudioSystem.GetInstance().Play;
        _dieWeaponEvent += AudioSystem.GetInstance().Play;
    }

    /// <summary>
    /// Unity physics callbacks: each one optionally logs and then forwards the contact to the state
    /// manager.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D other)
    {
        //检测是否碰撞到砖块
        if (_debugCollision)
            Debug.Log("Collision Enter - other:" + other.gameObject.name);

        _stateManager.CollisionEnter2D(this, other);
    }

    public void OnCollisionStay2D(Collision2D other)
    {
        if (_debugCollision)
        { }

        _stateManager.CollisionStay2D(this, other);
    }

    public void OnCollisionExit2D(Collision2D other)
    {
        if (_debugCollision)
            Debug.Log("Collision Exit - other:" + other.gameObject.name);

        _stateManager.CollisionExit2D(this, other);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        //检测是否碰撞到砖块
        if (_debugTrigger)
            Debug.Log("Trigger Enter - other:" + other.gameObject.name);

        _stateManager.TriggerEnter2D(this, other);
    }

    public void OnTriggerStay2D(Collider2D other)
    {
        if (_debugTrigger)
        { }

        _stateManager.TriggerStay2D(this, other);
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (_debugTrigger)
            Debug.Log("Trigger Exit - other:" + other.gameObject.name);

        _stateManager.TriggerExit2D(this, other);
    }

    /// <summary>
    /// The same forwarding without logging, so other scripts can feed contacts to the state manager
    /// by hand.
    /// </summary>
    public void CollisionEnter2D(Collision2D other)
    {
        _stateManager.CollisionEnter2D(this, other);
    }
    public void CollisionStay2D(Collision2D other)
    {
        _stateManager.CollisionStay2D(this, other);
    }
    public void CollisionExit2D(Collision2D other)
    {
        _stateManager.CollisionExit2D(this, other);
    }

    public void TriggerEnter2D(Collider2D other)
    {
        _stateManager.TriggerEnter2D(this, other);
    }
    public void TriggerStay2D(Collider2D other)
    {
        _stateManager.TriggerStay2D(this, other);
    }
    public void TriggerExit2D(Collider2D other)
    {
        _stateManager.TriggerExit2D(this, other);
    }

    /// <summary>
    /// 更新碰撞信息
    /// </summary>
    protected void UpdateCollisionInformation()
    {
        // Prefers a PolygonCollider2D on this object, then one on the child "Body", and otherwise
        // uses the BoxCollider2D on "Body"; when the root has no polygon, a "Body" child must
        // exist.
        if (GetComponent<PolygonCollider2D>() || transform.Find("Body").GetComponent<PolygonCollider2D>())
        {
            PolygonCollider2D polygonCollider2D = null;
            polygonCollider2D = GetComponent<PolygonCollider2D>() ? GetComponent<PolygonCollider2D>() : transform.Find("Body").GetComponent<PolygonCollider2D>();
            // Bounds extents are world-space half sizes, so scale changes applied later are not
            // reflected until this is run again.
            _collisionWidth = polygonCollider2D.bounds.extents.x + _checkWallDistance;
            _collisionHeight = polygonCollider2D.bounds.extents.y;          
        }
        else
        {
            BoxCollider2D boxCollider2D = null;          
            boxCollider2D = transform.Find("Body").GetComponent<BoxCollider2D>();
            _collisionWidth = boxCollider2D.bounds.extents.x + _checkWallDistance;
            _collisionHeight = boxCollider2D.bounds.extents.y;
        }
    }

    /// <summary>
    /// 固定更新
    /// </summary>
    protected virtual void FixedUpdate()
    {
        // Loading pauses the whole physics step, not just the state machine.
        if (_timeLog && _timeLog.IsLoad())
        {
            return;
        }

        // The state step runs first, so the cliff check and friction push see this step's state.
        _stateManager.OnFixedUpdate(this);

        //检测悬崖
        CheckHeightFixedUpdate();

        //是否需要偏移摩擦力
        OffsetFrictionFixedUpdate();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected void Update()
    {
        // Checked before the loading guard, so a key press rerolls the idle expression even while
        // loading.
        if (Input.anyKeyDown)
        {
            RandomIdleAnimation();
        }

        if (_timeLog && _timeLog.IsLoad())
        {
            return;
        }

        _stateManager.OnUpdate(this);
    }

    /// <summary>
    /// 主动更新
    /// </summary>
    public void OnUpdate()
    {
        // Manual hooks for outside code: they run only the state manager, with no loading check,
        // cliff test or friction push.
        _stateManager.OnUpdate(this);
    }

    /// <summary>
    /// 主动固定更新
    /// </summary>
    public void OnFixedUpdate()
    {
        _stateManager.OnFixedUpdate(this);
    }

    /// <summary>
    /// 检测高度，随时更新
    /// </summary>
    public void CheckHeightFixedUpdate()
    {
        // The sign of the sprite's x scale gives the facing side, and Mathf.Sign(0) counts as
        // facing right.
        Vector2 Point = new Vector2(transform.position.x + Mathf.Sign(spriteRenderer.transform.localScale.x) * _cliffXOffset, transform.position.y - 0.25f);
        RaycastHit2D hit = Physics2D.Raycast(Point, Vector2.down, _cliffHeight, _whatIsGround);
       

        // The line ends at the hit point, or at full length when nothing is hit.
        if (_drawCheckCliffLine)
        {
            if (hit)
            {
                DrawRayLine(_cliffRayLineRenderer, Point, hit.point);              
            }
            else
            {
                DrawRayLine(_cliffRayLineRenderer, Point, Vector2.down, _cliffHeight);               
            }
        }
        

        //如果射线没有碰撞到地面认为到达悬崖边缘
        if (!hit)
        {
            // The CLIFF idle is forced only in GROUND or SLOPE; in any other state the flag stays
            // armed, so the animation plays once the prisoner lands while still at the edge.
            if (_isFirstGettingCliff)
            {
                if (GetCurrentState() == StateManager.PrisonerStateEnum.GROUND || GetCurrentState() == StateManager.PrisonerStateEnum.SLOPE)
                {
                    animator.SetFloat("IdleState", (int)IdleAnimation.CLIFF);
                    // Restarting "Idle" at time 0 makes the new IdleState show at once.
                    animator.Play("Idle", 0, 0.0f);
                    _isFirstGettingCliff = false;
                }
            }

            //防止添加多个悬崖动作
            if (!_idleAnimationList.Contains("CLIFF"))
            {
                _idleAnimationList.Add("CLIFF");
            }
        }
        else
        {
            // Ground below re-arms the one-time cliff animation and takes CLIFF out of the pool.
            _isFirstGettingCliff = true;

            //删除悬崖状态
            _idleAnimationList.RemoveAll((string str) =>
            {
                return str == "CLIFF";
            });
        }
    }

    /// <summary>
    /// Runs the same ray as the cliff check, but only rerolls the idle expression when ground is
    /// found below.
    /// </summary>
    private void CheckIsCliff()
    {
        Vector2 Point = new Vector2(transform.position.x + Mathf.Sign(spriteRenderer.transform.localScale.x) * _cliffXOffset, transform.position.y - 0.25f);
        RaycastHit2D hit = Physics2D.Raycast(Point, Vector2.down, _cliffHeight, _whatIsGround);

        if (hit)
        {
            RandomIdleAnimation();
        }
    }

    /// <summary>
    /// 偏移摩擦力
    /// </summary>
    private void OffsetFrictionFixedUpdate()
    {
        // Finds colliders on ground layers in the grounded box; only those tagged "Corpse" that
        // have a Corpse component, are on the ground and have a rigidbody get pushed.
        Collider2D[] colliderArray = Physics2D.OverlapBoxAll(_groundedPoint, _groundedSize, 0, _whatIsGround);
       
        List<Rigidbody2D> LastTimeOffsetObject = new List<Rigidbody2D>();

        foreach (var collider in colliderArray)
        {
            if (collider.gameObject.CompareTag("Corpse"))
            {
                //如果碰撞到尸体，并且尸体站在地面，则尸体进行摩擦力偏移
                Corpse corpse = collider.GetComponent<Corpse>();

                Rigidbody2D rigidbody2DCorpse = collider.gameObject.GetComponent<Rigidbody2D>();

                if (corpse && corpse.CheckOnGround() && rigidbody2DCorpse)
                {
                    // A push happens only at 0.1 horizontal speed or more; the force points
                    // against the prisoner's motion with size friction × mass × gravity ×
                    // _frictionOffset, for example 0.4 × 1 × 9.81 × 10 = 39.24 toward −x when
                    // moving right.
                    if (Mathf.Abs(rigidbody2D.velocity.x) >= 0.1f)
                    {
                        rigidbody2DCorpse.AddForce(Mathf.Sign(rigidbody2D.velocity.x) * Vector2.left * rigidbody2D.sharedMaterial.friction * rigidbody2D.mass * Physics2D.gravity.magnitude * _frictionOffset);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 以死亡姿态死去
    /// </summary>
    public virtual Corpse DieWithWeapon()
    {
        // Every Die* method returns whatever Corpse the state manager produces; overrides may
        // change that, as Prisoner_LvRoom returns null.
        return _stateManager.DieWithWeapon(this);
    }

    /// <summary>
    /// 以冰冻的方式死去
    /// </summary>
    public virtual Corpse DieFrozen()
    {
        return _stateManager.DieFrozen(this);
    }

    /// <summary>
    /// 以被熔岩烫死
    /// </summary>
    public virtual Corpse DieScalde()
    {
        return _stateManager.DieScalde(this);
    }

    /// <summary>
    /// 以高空坠落的方式死去
    /// </summary>
    public virtual Corpse DieFallen()
    {
        return _stateManager.DieFallen(this);
    }

    /// <summary>
    /// 以溺水式死去
    /// </summary>
    public virtual Corpse DieDrown()
    {
        return _stateManager.DieDrown(this);
    }

    /// <summary>
    /// 以越界的方式死亡
    /// </summary>
    public virtual Corpse DieBeyondBorder()
    {
        return _stateManager.DieBeyondBorder(this);
    }

    /// <summary>
    /// 以被吃掉的方式死亡
    /// </summary>
    public virtual Corpse DieEaten()
    {
        return _stateManager.DieEaten(this);
    }

    /// <summary>
    /// 以火焰死亡
    /// </summary>
    public virtual Corpse DieFire()
    {
        return _stateManager.DieFire(this);
    }

    /// <summary>
    /// 囚犯复活
    /// </summary>
    public virtual void Spawn()
    {
        _stateManager.Spawn(this);
    }
    /// <summary>
    /// 显示囚犯
    /// </summary>
    public void ShowPrisoner()
    {
        // The body is restored first and the torch afterwards.
        ShowPrisonerWithOutTorch();

        if (myTorch)
            myTorch.SetActive(true);
    }

    /// <summary>
    /// 显示没有火炬的囚犯
    /// </summary>
    public void ShowPrisonerWithOutTorch()
    {
        // Only a NONE state is replaced, with GROUND and ground friction; any other state is kept
        // as it is.
        if (GetCurrentState() == StateManager.PrisonerStateEnum.NONE)
        {
            SwitchNewState(StateManager.PrisonerStateEnum.GROUND);
            frictionManager.SetGroundFriction();
        }

        //囚犯显示参数变化
        transform.localScale = new Vector3(1, 1, 1);
        // Undoes HidePrisoner: full scale, rotation-only freeze and an enabled collider.
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        collider2D.enabled = true;
    }

    /// <summary>
    /// 显示新囚犯
    /// </summary>
    public virtual void ShowNewPrisoner()
    {
        //设置新的身份信息
        if (RandomInformation.GetInstance())
        {
            // A new identity is drawn only when the RandomInformation singleton exists.
            RandomInformation.GetInstance().SetPrisonerInformation(this);
        }

        //设置新的囚犯皮肤
        if (prisonerSkinManager)
        {
            prisonerSkinManager.SetNewSkin();
        }
            
        // Runs after the identity and skin change, so the prisoner appears with them.
        ShowPrisoner();
    }

    /// <summary>
    /// 隐藏囚犯
    /// </summary>
    public void HidePrisoner()
    {
        //囚犯隐藏参数变化
        transform.localScale = new Vector3(0, 0, 0);
        // Hiding shrinks the prisoner to zero scale, freezes its physics and disables its
        // collider, but the GameObject stays active and its scripts keep running.
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
        collider2D.enabled = false;

        if (myTorch)
            myTorch.SetActive(false);
    }

    /// <summary>
    /// 丢弃物品
    /// </summary>
    virtual public void DropItem()
    {
        //生成火炬
        if(myTorch)
        {
            // Spawns a detached copy of the torch prefab at the held torch's position and
            // rotation; the held torch itself is left as it is.
            GameObject flame = GameObject.Instantiate(Get_torchPrefab());
            flame.transform.parent = null;
            flame.transform.position = myTorch.transform.position;
            flame.transform.eulerAngles = myTorch.transform.eulerAngles;
        }

        if(prisonerSkinManager)
        {
            prisonerSkinManager.LoseSkin();
        }
    }

    /// <summary>
    /// 设置UI文字
    /// </summary>
    public void SetPrisonerIDCard(Text name, Text charge, Image photo)
    {
        // Only stores the UI references; no text or image is written here.
        prisonerNameText = name;
        prisonerChargeNameText = charge;
        prisonerPhoto = photo;
    }
    
    /// <summary>
    /// 切换状态
    /// </summary>
    public void SwitchNewState(StateManager.PrisonerStateEnum prisonerState)
    {
        _stateManager.SwitchNewState(this, prisonerState);
    }

    /// <summary>
    /// 切换逃脱状态
    /// </summary>
    public void SwitchEscapeState()
    {
        _stateManager.SwitchEscapeState(this);
    }

    /// <summary>
    /// 获取当前状态
    /// </summary>
    public StateManager.PrisonerStateEnum GetCurrentState()
    {
        return _stateManager.GetCurrentState();
    }

    /// <summary>
    /// 重置挂绳动作
    /// </summary>
    protected void ResetRopeState()
    {
        // Called by name through Invoke in LeaveRope, so renaming it breaks that delay.
        onRope = false;
    }

    #region 进入退出风区
    /// <summary>
    /// 进入液体
    /// </summary>
    public virtual void EnterWater(FakeLiquid liquid)
    {
        // Entering a liquid makes the prisoner damp and cancels pending Dry timers, so dampness
        // cannot expire while submerged.
        _isInWater = true;
        _isDamp = true;
        if (!_idleAnimationList.Contains("DAMP"))
        {
            _idleAnimationList.Add("DAMP");
        }
        _fakeLiquid = liquid;

        foreach (Coroutine coroutine in _dryCoroutineList)
        {
            StopCoroutine(coroutine);
        }
        _dryCoroutineList.Clear();

        //熄灭火焰
        PutOutTorchFire();

        //状态切换
        if (GetCurrentState() == StateManager.PrisonerStateEnum.AIR)
        {
            // The water jump flags are set only when the prisoner enters the liquid while
            // airborne.
            animator.SetBool("isWater", true);
            animator.SetBool("isJump", true);
        }

        if(breathParticle && breathParticle.isPlaying)
        {
            breathParticle.Stop();
        }
    }

    /// <summary>
    /// 退出液体
    /// </summary>
    public virtual void ExitWater(FakeLiquid liquid = null)
    {
        // The idle expression is rerolled before the water flag clears; DAMP is still in the pool
        // at this point.
        RandomIdleAnimation();
        _isInWater = false;
        // Dampness and the DAMP idle end _dryTime seconds after leaving.
        _dryCoroutineList.Add(StartCoroutine(Dry()));
       

        // _isInWater was just cleared, so this always turns LowOxygen off.
        animator.SetBool("LowOxygen", _isInWater);

        //玩家退出时，将当前的液体设置成NULL
        if (!liquid || _fakeLiquid == liquid)
        {
            _fakeLiquid = null;
        }

        //状态切换
        if (GetCurrentState() == StateManager.PrisonerStateEnum.AIR)
        {
            // The airborne water flag is reset only when the prisoner leaves the liquid in AIR.
            animator.SetBool("isWater", false);
        }

        if (breathParticle && breathParticle.isStopped)
        {
            breathParticle.Play();
        }
    }

    /// <summary>
    /// 进入风区
    /// </summary>
    public virtual void EnterWindZone()
    {
        // Wind state is kept both as a flag for the getters and as an animator parameter.
        _isInWindZone = true;
        animator.SetBool("isWindZone", true);
    }

    /// <summary>
    /// 退出风区
    /// </summary>
    public virtual void ExitWindZone()
    {
        _isInWindZone = false;
        animator.SetBool("isWindZone", false);
    }
    #endregion

    /// <summary>
    /// Draws a segment of the given length from the origin along the direction.
    /// </summary>
    public void DrawRayLine(LineRenderer lineRenderer, Vector2 origin, Vector2 direction, float height)
    {
        lineRenderer.SetPosition(0, origin);
        lineRenderer.SetPosition(1, origin + direction * height);
    }

    /// <summary>
    /// Draws a segment from the origin to an exact point, such as a ray hit.
    /// </summary>
    public void DrawRayLine(LineRenderer lineRenderer, Vector2 origin, Vector2 point)
    {
        lineRenderer.SetPosition(0, origin);
        lineRenderer.SetPosition(1, point);
    }

    #region 囚犯动作
    /// <summary>
    /// 离开绳子
    /// </summary>
    public void LeaveRope()
    {
        // Does nothing unless the prisoner is on a rope.
        if (onRope == false)
            return;

        // Removing the hinge detaches the prisoner from the rope, and the rotation is reset
        // upright.
        if (GetComponent<HingeJoint2D>())
            GameObject.Destroy(GetComponent<HingeJoint2D>());

        transform.eulerAngles = Vector3.zero;

        //成功挂住绳子一段时间不产生影响
        Invoke("ResetRopeState", _ropeTime);
    }

    /// <summary>
    /// 逃脱
    /// </summary>
    public void Escape(Collider2D escapeDoorCollider2D)
    {
        _stateManager.Escape(this, escapeDoorCollider2D);
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="move">移动方向</param>
    public void Move(float move)
    {
        // Input is dropped while control is disabled.
        if (!canControl)
            return;

        _stateManager.Move(this, move);
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public virtual void Jump()
    {
        if (!canControl)
            return;

        _stateManager.Jump(this);
    }

    #endregion

    /// <summary>
    /// 创建一个尸体
    /// </summary>
    public Corpse CreateCorpse(Corpse.CorpseState type, Vector2 position, Vector3 localScale, Vector3 eulerAngles, Vector2 v)
    {
        //实例化尸体
        Corpse corpse = GameObject.Instantiate(_corpsePrefab, position, Quaternion.identity);

        //参数变化
        Gloab.DeadTime++;
        corpse.transform.eulerAngles = eulerAngles;
        corpse.name = "Corpse" + Time.time;
        // Corpses are parented under the object named "Scene", which must exist.
        corpse.transform.parent = GameObject.Find("Scene").transform;
        // The corpse copies the sprite's scale, and with it the prisoner's facing.
        corpse.spriteRenderer.transform.localScale = spriteRenderer.transform.localScale;
        // The prisoner, death type and velocity passed in become the corpse's starting data.
        corpse.Init(this, type, v);
        return corpse;
    }

    /// <summary>
    /// 灭掉火炬
    /// </summary>
    public void PutOutTorchFire()
    {
        if (myTorch)
            myTorch.SetActive(false);
    }

    #region 事件部分
    /// <summary>
    /// 落地事件
    /// </summary>
    public void LandEvent()
    {
        // Each event method passes this object and its event type to the bound handlers.
        _landEvent(gameObject, EventBase.EventType.PRI_LAND);
    }

    /// <summary>
    /// 游泳事件
    /// </summary>
    public void SwimEvent()
    {
        _swimEvent(gameObject, EventBase.EventType.PRI_SWIM);
    }

    /// <summary>
    /// 行走事件
    /// </summary>
    public void WalkEvent()
    {
        _walkEvent(gameObject, EventBase.EventType.PRI_WALK);
    }

    /// <summary>
    /// 跳跃事件
    /// </summary>
    public void JumpEvent()
    {
        _jumpEvent(gameObject, EventBase.EventType.PRI_JUMP);
    }

    /// <summary>
    /// 超速
    /// </summary>
    public void OverSpeedEvent()
    {
        _overSpeedEvent(gameObject, EventBase.EventType.PRI_OVER_SPEED);
    }

    /// <summary>
    /// 死亡事件
    /// </summary>
    public void DieFallenEvent()
    {
        _dieFallenEvent(gameObject, EventBase.EventType.CORPSE_DIE_FALLEN);
    }

    /// <summary>
    /// 死亡事件
    /// </summary>
    public void DieFrozenEvent()
    {
        _dieFrozenEvent(gameObject, EventBase.EventType.CORPSE_DIE_FROZEN);
    }

    /// <summary>
    /// 死亡事件
    /// </summary>
    public void DieWeaponEvent()
    {
        _dieWeaponEvent(gameObject, EventBase.EventType.CORPSE_DIE_WEAPON);
    }

    /// <summary>
    /// 死亡事件
    /// </summary>
    public void DieDrownEvent()
    {
        _dieDrownEvent(gameObject, EventBase.EventType.CORPSE_DIE_DROWN);
    }
    #endregion

    /// <summary>
    /// 囚犯出生时做一系列事情
    /// </summary>
    virtual public void PrisonerSpawn()
    {
        // Asks the StartDoor singleton for a new prisoner when one exists; subclasses replace
        // this.
        if (StartDoor.GetInstance())
        {
            StartDoor.GetInstance().SpawnPrisoner();
        }
    }

    #region 播放随机表情动画
    /// <summary>
    /// 播放随机表情动画
    /// </summary>
    public void RandomIdleAnimation()
    {
        //播放随机动作
        int randomIndex = Random.Range(0, _idleAnimationList.Count);
        // Random.Range with ints excludes the upper bound, so the index falls in 0..Count-1.
        string animationName = _idleAnimationList[randomIndex];
        // The entry's name is mapped to its enum ordinal; for the list ["BLINK", "EAT", "CLIFF"],
        // index 2 gives CLIFF and so IdleState 5.
        randomIndex = (int)(System.Enum.Parse(typeof(IdleAnimation), animationName));
        animator.SetFloat("IdleState", randomIndex);
    }
    #endregion

    #region 受潮表情
    /// <summary>
    /// 受潮
    /// </summary>
    public void Damp()
    {
        // Unlike EnterWater, this restarts the dry timer at once, so repeated calls keep the
        // prisoner damp until _dryTime after the last one.
        _isDamp = true;
        if (!_idleAnimationList.Contains("DAMP"))
        {
            _idleAnimationList.Add("DAMP");
        }

        foreach (Coroutine coroutine in _dryCoroutineList)
        {
            StopCoroutine(coroutine);
        }
        _dryCoroutineList.Clear();
        _dryCoroutineList.Add(StartCoroutine(Dry()));
    }

    /// <summary>
    /// Handles of pending Dry coroutines, kept so that new wetting can cancel them.
    /// </summary>
    private List<Coroutine> _dryCoroutineList = new List<Coroutine>();

    /// <summary>
    /// 计时器
    /// </summary>
    IEnumerator Dry()
    {
        // When the wait ends, the damp flag clears and every DAMP entry is removed.
        yield return new WaitForSeconds(_dryTime);
        _isDamp = false;
        _idleAnimationList.RemoveAll((string str) =>
        {
            return str == "DAMP";
        });
    }

    #endregion

    /// <summary>
    /// InitVariable fills currOxygen from this, and the getters expose both oxygen values.
    /// </summary>
    [SerializeField]protected float _maxOxygen = 100.0f; //最大氧气

    [SerializeField]protected float _recoverOxygenPerSecond = 50.0f; //每秒钟回复的氧气量
    #endregion
}
