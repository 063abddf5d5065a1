/*
 * Runs a dead prisoner's body. Init takes the prisoner, a CorpseState and a start velocity,
 * records the blood and ground-box settings, then runs setup for that state: blood splatters,
 * hiding the body, freezing it, or starting a fire run. After that, corpsesState drives
 * everything. FixedUpdate calls a step for the current state, collision callbacks call per-state
 * handlers, and SwitchState changes the state and plays the matching Animator clip. A burning
 * corpse kills prisoners it touches and sets other corpses to FIRE_STAY. A child detector prefab
 * reports front hits through CollideFront to push the hit body and turn the runner around.
 * effectTimer is one timer shared by the fire and thaw countdowns, and other corpses reset it when
 * they ignite this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  尸体类
/// </summary>
public class Corpse : MonoBehaviour
{
    /// <summary>
    /// 尸体的状态枚举
    /// </summary>
    public enum CorpseState
    {
        NONE,
        FALLEN_DIE, // 摔死
        SCALDE_DIE, // 烫死
        WEAPON_DIE, // 刺死
        DROWN_DIE, // 淹死
        BEYOND_BORDER_DIE, // 边界外
        EATEN_DIE, // 死于吸血鬼
        /// <summary>
        /// FROZEN lasts one physics step: FrozenFixUpdate makes the body static and switches
        /// straight to CANCEL_FROZEN, which holds the thaw countdown.
        /// </summary>
        FROZEN, // 冻结状态
        CANCEL_FROZEN, // 解除冻结
        /// <summary>
        /// FIRE_RUN ends in FIRE_BURN and FIRE_STAY ends in FIRE_STAY_BURN once effectTimer reaches
        /// _fireTime; both end states run FireBurnFixUpdate.
        /// </summary>
        FIRE_RUN, // 尸体燃烧奔跑
        FIRE_BURN, // 尸体烧完了
        FIRE_STAY, // 尸体熄火
        FIRE_STAY_BURN, // 站着烧
    }


    #region 序列化变量

    [SerializeField]
    [Tooltip("墙面检测")]
    protected LayerMask _whatIsWall;

    /// <summary>
    /// Layers the four rays of InitBlood test against; a splatter is spawned only in a direction
    /// whose ray hits one of them within reach.
    /// </summary>
    [Header("血迹配置")]
    [SerializeField]
    [Tooltip("血会溅在哪些物体上")]
    protected LayerMask _bloodLayer;

    /// <summary>
    /// InitBaseVariable makes this the only entry in the death-blood settings' colors, and
    /// InitBlood passes it again to each Spawn call.
    /// </summary>
    [SerializeField]
    [Tooltip("血迹颜色")]
    protected Color _bloodColor;

    /// <summary>
    /// 死亡血跡的配置
    /// </summary>
    [SerializeField]
    [Tooltip("死亡血跡的Mesh配置文件")]
    protected SplatterSystem.SplatterSettings _deathBloodMeshSettings;

    /// <summary>
    /// 地面检测
    /// </summary>
    [SerializeField]
    protected LayerMask _whatIsGround;

    /// <summary>
    /// Instantiated only by FireRunInit; each direct child must carry a DirectionCollide, because
    /// DirectionCollideInit calls Init on it without a null check.
    /// </summary>
    [Header("方向碰撞检测配置")]
    [SerializeField]
    protected GameObject _dirCollideDetectPrefab;

    [Header("组件配置")]
    /// <summary>
    /// 自己的SpriteRenderer
    /// </summary>
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// 自己的碰撞体
    /// </summary>
    public Collider2D collider2D;

    /// <summary>
    /// 自己的刚体
    /// </summary>
    public Rigidbody2D rigidbody2D;

    public SFPolygon shadow;

    public Animator animator;

    /// <summary>
    /// Given this corpse's rigidbody and collider in InitComponent; GetFrictionState reports its
    /// friction state.
    /// </summary>
    [SerializeField]
    protected PMSetting _pMSetting;

    /// <summary>
    /// While IsLoad returns true, FixedUpdate returns before any per-state step, so timers, fire
    /// movement and thawing all pause.
    /// </summary>
    [SerializeField]
    protected CorpseTimeLog _corpseTimeLog;
    #endregion

    #region 私有变量

    // 碰撞体尺寸，用于计算血的起点和地面检测之类的

    private Vector2 size;

    // 碰撞体中心，用于计算血的起点和地面检测之类的
    private Vector2 center;

    /// <summary>
    /// 地面检测起点
    /// </summary>
    private Vector2 groundPoint;

    /// <summary>
    /// 地面检测尺寸
    /// </summary>
    private Vector2 groundSize;

    #endregion

    #region 保护变量

    /// <summary>
    /// Seconds CANCEL_FROZEN waits before the body turns dynamic again; FreezeCorpse overwrites it
    /// with the beam's value, and that value stays for later thaws too.
    /// </summary>
    [Header("死亡配置")]
    [Tooltip("冻结时间，时间结束后解冻")]
    [SerializeField]
    protected float _frozenTime = 3f;

    /// <summary>
    /// Shared length of both FIRE_RUN and FIRE_STAY; once effectTimer reaches it, fire collisions
    /// stop igniting anything and the state moves to its burned-out form.
    /// </summary>
    [Tooltip("火烧时间")]
    [SerializeField]
    protected float _fireTime = 5f;

    /// <summary>
    /// Only the magnitude set here matters: FireRunInit gives it the sign of the sprite's facing,
    /// CollideFront flips it on each front hit, and FireRunFixUpdate moves the transform by it in
    /// units per second. Example: 3 with a 5 second _fireTime covers 15 units if never turned.
    /// </summary>
    [SerializeField]
    [Tooltip("火烧速度")]
    protected float _fireSpeed = 3f;

    /// <summary>
    /// Horizontal force CollideFront adds to whatever it hits in front, pointed the way
    /// _fireSpeed's sign says.
    /// </summary>
    [Tooltip("碰撞后的推力")]
    [SerializeField]
    protected float _fireForce = 40f;

    /// <summary>
    /// Ray length for the down, left and right blood rays; the upward ray uses half, so 0.5 gives
    /// 0.25 upward.
    /// </summary>
    [SerializeField]
    [Tooltip("血最远能溅多远")]
    [Range(0f, 20f)]
    protected float _bloodDistance = 0.5f;

    /// <summary>
    /// Each name below is played on Animator layer 0 by PlayAnim and must match a state name there.
    /// </summary>
    [Header("动画配置")]
    [Tooltip("摔死动画名称")]
    [SerializeField]
    protected string _fallenDieAnimName = "Fallen_Die";

    [Tooltip("冻死动画名称")]
    [SerializeField]
    protected string _frozenDieAnimName = "Frozen_Die";

    [Tooltip("解冻动画名称")]
    [SerializeField]
    protected string _cancelFrozenAnimName = "Cancel_Frozen";

    [Tooltip("烫死动画名称")]
    [SerializeField]
    protected string _scaldeDieAnimName = "Scalde_Die";

    [Tooltip("刺死动画名称")]
    [SerializeField]
    protected string _weaponDieAnimName = "Weapon_Die";

    [Tooltip("淹死动画名称")]
    [SerializeField]
    protected string _drownDieAnimName = "Drown_Die";

    [Tooltip("咬死动画名称")]
    [SerializeField]
    protected string _eatenDieAnimName = "Eaten_Die";

    [Tooltip("烧死奔跑动画名称")]
    [SerializeField]
    protected string _fireRunAnimName = "Fire_Run";

    [Tooltip("烧死消失名称")]
    [SerializeField]
    protected string _fireBurnAnimName = "Fire_Burn";

    [Tooltip("尸体燃烧名称")]
    [SerializeField]
    protected string _fireStayAnimName = "Fire_Stay";

    [Tooltip("尸体熄灭名称")]
    [SerializeField]
    protected string _fireStayBurnAnimName = "Fire_Stay_Burn";

    /// <summary>
    /// Delay before the Invoke in SetFrozen calls CancelFrozen, which restores a dynamic body and
    /// the cached velocity.
    /// </summary>
    [Header("其他配置")]
    /// <summary>
    /// 尸体的冻结（禁物理引擎）时间，以免玩家摔死在尸体上导致尸体飞起
    /// </summary>
    [Tooltip("尸体的冻结时间，这个部分是以免玩家摔死在尸体上导致尸体飞起bug的临时解决方案")]
    [SerializeField]
    protected float _freezeRigidTime = 0.05f;

    /// <summary>
    /// 当前接触的对象
    /// </summary>
    protected List<GameObject> _contactGameObjects = new List<GameObject>();

    /// <summary>
    /// 是否处于接地状态
    /// </summary>
    protected bool _isOnGround;

    /// <summary>
    /// 初始速度
    /// </summary>
    protected Vector2 _initialVelocity;

    /// <summary>
    /// 上一帧位置
    /// </summary>
    protected Vector2 _prePosition;

    /// <summary>
    /// 上一次喷血时间
    /// </summary>
    protected float _lastSlideBloodTime;

    #endregion

    #region 公有变量

    /// <summary>
    /// 状态机的计时器
    /// </summary>
    [HideInInspector]
    public float effectTimer;

    #endregion

    #region 公有属性

    /// <summary>
    /// 当前状态的枚举字段
    /// </summary>
    [HideInInspector]
    public CorpseState corpsesState;

    #endregion

    #region 获取属性方法

    /// <summary>
    /// 获取自己的状态
    /// </summary>
    public CorpseState Get_corpsesState()
    {
        return corpsesState;
    }

    /// <summary>
    /// 获取当前接触的对象
    /// </summary>
    public List<GameObject> Get_contactGameObjects()
    {
        // Returns the list itself, so callers see later adds and removals, and any change they
        // make affects this corpse.
        return _contactGameObjects;
    }

    /// <summary>
    /// 获取摩擦力状态
    /// </summary>
    public PMSetting.FrictionState GetFrictionState()
    {
        return _pMSetting.Get_frictionState();
    }
    /// <summary>
    /// 获取是否处于地面
    /// </summary>
    public bool GetIsOnGround()
    {
        // Holds the result of the last CheckOnGround call; it only changes when CheckOnGround
        // runs, which this class never calls itself.
        return _isOnGround;
    }
    #endregion


    #region 保护变量

    /// <summary>
    /// 需要冻结时的速度缓存
    /// </summary>
    protected Vector2 _freezeVelocity;

    /// <summary>
    /// Mesh喷涂管理器的引用
    /// </summary>
    protected SplatterSystem.MeshSplatterManager _meshSplatterManager;

    #endregion

    #region 自定义方法

    #region 初始化方法

    /// <summary>
    /// 初始化方法，需要传参状态和初速度
    /// </summary>
    /// <param name="pri">要死亡的人类</param>
    /// <param name="type">尸体状态</param>
    /// <param name="v">初速度</param>
    public void Init(Prisoner pri, CorpseState type, Vector2 v)
    {
        // Order matters: InitBaseVariable sets corpsesState, the splatter manager and the ground
        // box, and InitByDieType switches on that state and may spawn blood through that manager,
        // so it has to run last.
        InitConstant();

        InitComponent();

        InitBaseVariable(pri, type, v);

        InitByDieType();
    }

    /// <summary>
    /// 初始化常量
    /// </summary>
    protected void InitConstant()
    {

    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected void InitComponent()
    {
        _pMSetting.Init(rigidbody2D, collider2D);
    }

    /// <summary>
    /// 初始化部分简单变量，算死亡血迹和计算边界信息之类的
    /// </summary>
    /// <param name="pri"></param>
    /// <param name="type"></param>
    protected void InitBaseVariable(Prisoner pri, CorpseState type, Vector2 v)
    {
        _initialVelocity = v;
        // corpsesState starts as NONE on a new corpse, so this sets the state and plays its
        // animation for any other type; passing NONE plays nothing, and InitByDieType then only
        // raises the death counter.
        SwitchState(type, false);
        // 初始化
        effectTimer = 0f;
        // 恢复刚体下落
        rigidbody2D.velocity = _initialVelocity;

        // 初始化Mesh喷涂
        _meshSplatterManager = pri.Get_meshSplatterManager();
        // Replaces the colors of the death-blood settings with just _bloodColor before any
        // splatter is spawned.
        _deathBloodMeshSettings.colors = new Color[] { _bloodColor };

        // 设置碰撞体尺寸
        Bounds bounds = collider2D.bounds;
        // Bounds are read once here, in world space; CheckOnGround later uses center only to turn
        // groundPoint into an offset from the collider.
        size = bounds.size;
        center = bounds.center;

        // 设置脚部碰撞和地面检测相关的变量信息
        groundSize = size;
        // The ground box is the collider's width widened by the prisoner's grounded offset and
        // 0.05 tall. For a collider 1 tall, groundPoint is (1 - 0.05/4) / 2 = 0.49375 below the
        // centre, so the box spans 0.46875 to 0.51875 below it and reaches 0.01875 past the bottom
        // edge.
        groundSize.x += pri.Get_groundedSizeOff();
        groundSize.y = 0.05f;
        groundPoint = center;
        groundPoint.y -= (size.y - groundSize.y / 4) / 2f;
    }

    /// <summary>
    /// 初始化死亡初始化方法
    /// </summary>
    protected void InitByDieType()
    {
        // The global death counter rises once per Init, whatever the state; NONE, CANCEL_FROZEN,
        // FIRE_BURN and FIRE_STAY_BURN have no case here and get no further setup.
        Gloab.DeadTime++;
        switch (corpsesState)
        {
            case CorpseState.FALLEN_DIE:
                FallenDieInit();
                break;
            case CorpseState.SCALDE_DIE:
                ScaldeDieInit();
                break;
            case CorpseState.WEAPON_DIE:
                WeaponDieInit();
                break;
            case CorpseState.DROWN_DIE:
                DrownDieInit();
                break;
            case CorpseState.BEYOND_BORDER_DIE:
                BeyondBorderDieInit();
                break;
            case CorpseState.EATEN_DIE:
                EatenDieInit();
                break;
            case CorpseState.FROZEN:
                FrozenInit();
                break;
            case CorpseState.FIRE_RUN:
                FireRunInit();
                break;
            case CorpseState.FIRE_STAY:
                FireStayInit();
                break;
        }
    }

    /// <summary>
    /// 摔死类
    /// </summary>
    protected void FallenDieInit()
    {
        InitBlood();
    }

    /// <summary>
    /// 烫死类初始化
    /// </summary>
    protected void ScaldeDieInit()
    {
    }

    /// <summary>
    /// 刺死类初始化
    /// </summary>
    protected void WeaponDieInit()
    {
        InitBlood();
    }
    /// <summary>
    /// 淹死类初始化
    /// </summary>
    protected void DrownDieInit()
    {
    }

    /// <summary>
    /// 碰撞到边界类初始化
    /// </summary>
    protected void BeyondBorderDieInit()
    {
    }

    /// <summary>
    /// 被吸血鬼咬死类
    /// </summary>
    protected void EatenDieInit()
    {
        InitBlood();
        TemporaryDestruction();
    }

    /// <summary>
    /// 冻结类初始化
    /// </summary>
    protected void FrozenInit()
    {
        // FreezeAll plus a static body holds the corpse where it died until CancelFrozenFixUpdate
        // lifts both after _frozenTime.
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
        rigidbody2D.bodyType = RigidbodyType2D.Static;
    }

    /// <summary>
    /// 尸体燃烧奔跑类的初始化
    /// </summary>
    protected void FireRunInit()
    {
        // The run follows the sprite's facing: a non-negative x scale runs right and a negative
        // one runs left, whatever sign _fireSpeed had in the Inspector.
        if (spriteRenderer.transform.localScale.x >= 0)
        {
            _fireSpeed = Mathf.Abs(_fireSpeed);
        }
        else
        {
            _fireSpeed = -Mathf.Abs(_fireSpeed);
        }

        // The detector is created only here, so _dirCollidePart stays null for every other
        // starting state.
        DirectionCollideInit();
    }

    /// <summary>
    /// 尸体站着烧类初始化
    /// </summary>
    protected void FireStayInit()
    {
    }

    protected void DirectionCollideInit()
    {
        // The detector is parented to the corpse at its position and copies the sprite's scale, so
        // a mirrored sprite mirrors its front and back children too.
        _dirCollidePart = Instantiate(_dirCollideDetectPrefab);
        _dirCollidePart.transform.parent = transform;
        _dirCollidePart.transform.position = transform.position;
        _dirCollidePart.transform.localScale = spriteRenderer.transform.localScale;

        for (int i = 0; i < _dirCollidePart.transform.childCount; i++)
        {
            DirectionCollide directionCollide = _dirCollidePart.transform.GetChild(i).GetComponent<DirectionCollide>();
            directionCollide.Init(this);
        }
    }
    #endregion

    #region 碰撞处理方法
    /// <summary>
    /// 碰撞进入方法
    /// </summary>
    protected void OnCollisionEnter2D(Collision2D collision2D)
    {
        CommonCollisionEnter(collision2D);
    }

    /// <summary>
    ///  碰撞停留方法
    /// </summary>
    protected void OnCollisionStay2D(Collision2D collision2D)
    {
        CommonCollisionStay(collision2D);
    }
    /// <summary>
    ///  碰撞离开方法
    /// </summary>
    protected void OnCollisionExit2D(Collision2D collision2D)
    {
        CommonCollisionExit(collision2D);
    }

    /// <summary>
    /// 通用的碰撞进入方法
    /// </summary>
    protected void CommonCollisionEnter(Collision2D collision2D)
    {
        // Enter and Stay do the same work, so fire handlers run on every physics step while
        // contact lasts, not only on first touch.
        AddContact(collision2D.gameObject);
        CollisionByDieType(collision2D);
    }
    /// <summary>
    /// 通用的碰撞保持方法
    /// </summary>
    protected void CommonCollisionStay(Collision2D collision2D)
    {
        AddContact(collision2D.gameObject);
        CollisionByDieType(collision2D);
    }

    /// <summary>
    ///  通用的碰撞离开方法
    /// </summary>
    protected void CommonCollisionExit(Collision2D collision2D)
    {
        RemoveContact(collision2D.gameObject);
    }


    /// <summary>
    /// 快速跑动是碰撞处理方法
    /// </summary>
    /// <param name="collision2D"></param>
    protected void FireRunCollision(Collision2D collision2D)
    {
        // 释放完火焰效果则相当于结束
        if (effectTimer >= _fireTime)
        {
            return;
        }
        // Players are found by the tag on the touched collider but killed through the Prisoner on
        // its root transform, so the tagged collider may sit on a child object.
        if (collision2D.gameObject.CompareTag("Player"))
        {
            collision2D.transform.root.GetComponent<Prisoner>().DieFire();
        }
        if (collision2D.gameObject.CompareTag("Corpse"))
        {
            Corpse corpse = collision2D.gameObject.GetComponent<Corpse>();
            // Corpses in FIRE_BURN, FIRE_RUN or FIRE_STAY are skipped. Any other corpse loses its
            // constraints, has its timer restarted and is set to FIRE_STAY, which also plays that
            // animation.
            if (corpse.corpsesState != CorpseState.FIRE_BURN &&
                corpse.corpsesState != CorpseState.FIRE_RUN &&
                corpse.corpsesState != CorpseState.FIRE_STAY)
            {
                corpse.rigidbody2D.constraints = RigidbodyConstraints2D.None;
                corpse.effectTimer = 0f;
                corpse.SwitchState(CorpseState.FIRE_STAY, false);
            }
        }
    }

    /// <summary>
    /// 地面检查方法
    /// </summary>
    public bool CheckOnGround()
    {
        // The box is placed at groundPoint's offset from the start-time centre plus the collider's
        // current centre, so it follows the body as it moves; any collider on _whatIsGround inside
        // it counts as ground.
        Collider2D[] results = Physics2D.OverlapBoxAll(groundPoint - center + (Vector2)collider2D.bounds.center, groundSize, 0, _whatIsGround);
        if (results.Length > 0)
        {
            _isOnGround = true;

        }
        else
        {
            _isOnGround = false;
        }
        return _isOnGround;
    }

    /// <summary>
    /// 火焰停留不动时的碰撞检测方法
    /// </summary>
    protected void FireStayCollision(Collision2D collision2D)
    {
        // 释放完火焰效果则相当于结束
        if (effectTimer >= _fireTime)
        {
            return;
        }
        // Same checks and effects as FireRunCollision; only the state CollisionByDieType routes
        // here from differs.
        if (collision2D.gameObject.CompareTag("Player"))
        {
            collision2D.transform.root.GetComponent<Prisoner>().DieFire();
        }
        if (collision2D.gameObject.CompareTag("Corpse"))
        {
            Corpse corpse = collision2D.gameObject.GetComponent<Corpse>();
            if (corpse.corpsesState != CorpseState.FIRE_BURN &&
                corpse.corpsesState != CorpseState.FIRE_RUN &&
                corpse.corpsesState != CorpseState.FIRE_STAY)
            {
                corpse.rigidbody2D.constraints = RigidbodyConstraints2D.None;
                corpse.effectTimer = 0f;
                corpse.SwitchState(CorpseState.FIRE_STAY, false);
            }
        }
    }

    /// <summary>
    /// 向碰撞库中添加物体的方法
    /// </summary>
    protected void AddContact(GameObject obj)
    {
        // The Contains check keeps each object in the list once, even though Stay calls this every
        // step.
        if (_contactGameObjects.Contains(obj) == false)
        {
            _contactGameObjects.Add(obj);
        }
    }
    /// <summary>
    /// 从碰撞库中移除物体的方法
    /// </summary>
    protected void RemoveContact(GameObject obj)
    {
        if (_contactGameObjects.Contains(obj))
        {
            _contactGameObjects.Remove(obj);
        }

    }

    /// <summary>
    /// 根据死亡类型分配处理碰撞
    /// </summary>
    protected void CollisionByDieType(Collision2D collision2D)
    {
        // Only FIRE_RUN and FIRE_STAY react to touches; every other listed state, and NONE and
        // FIRE_STAY_BURN, which have no case, do nothing.
        switch (corpsesState)
        {
            case CorpseState.FALLEN_DIE:
                break;
            case CorpseState.SCALDE_DIE:
                break;
            case CorpseState.WEAPON_DIE:
                break;
            case CorpseState.DROWN_DIE:
                break;
            case CorpseState.BEYOND_BORDER_DIE:
                break;
            case CorpseState.EATEN_DIE:
                break;
            case CorpseState.FROZEN:
                break;
            case CorpseState.CANCEL_FROZEN:
                break;
            case CorpseState.FIRE_RUN:
                FireRunCollision(collision2D);
                break;
            case CorpseState.FIRE_STAY:
                FireStayCollision(collision2D);
                break;
            case CorpseState.FIRE_BURN:
                break;
        }
    }

    public void CollideFront(Rigidbody2D rigidbody)
    {
        // A null rigidbody, which DirectionCollide passes for anything not tagged Player or
        // Corpse, skips the push and the kill but still turns the runner around below.
        if (rigidbody)
        {
            // The push points the way the corpse runs: with _fireSpeed 3 and _fireForce 40 the hit
            // body gets (40, 0), with -3 it gets (-40, 0), added as a continuous force.
            if (_fireSpeed > 0)
            {
                rigidbody.AddForce(new Vector2(_fireForce, 0f));
            }
            else
            {
                rigidbody.AddForce(new Vector2(-_fireForce, 0f));
            }


            // A prisoner on the hit rigidbody dies by fire; otherwise a corpse there is ignited
            // under the same state rules as FireRunCollision.
            Prisoner prisoner = rigidbody.GetComponent<Prisoner>();
            if (prisoner)
            {
                prisoner.DieFire();

            }
            else
            {
                Corpse corpse = rigidbody.GetComponent<Corpse>();
                if (corpse)
                {
                    if (corpse.corpsesState != CorpseState.FIRE_BURN &&
                    corpse.corpsesState != CorpseState.FIRE_RUN &&
                    corpse.corpsesState != CorpseState.FIRE_STAY)
                    {
                        corpse.rigidbody2D.constraints = RigidbodyConstraints2D.None;
                        corpse.effectTimer = 0f;
                        corpse.SwitchState(CorpseState.FIRE_STAY, false);
                    }
                }
            }

        }
        // Runs on every front hit, so the next FireRunFixUpdate mirrors the sprite and detector
        // and moves the other way.
        _fireSpeed = -_fireSpeed;
    }

    public void CollideBack(Rigidbody2D rigidbody)
    {
    }
    public void CollideUp(Rigidbody2D rigidbody)
    {
    }
    public void CollideDown(Rigidbody2D rigidbody)
    {
    }
    #endregion

    #region 固定更新方法
    protected void FixedUpdate()
    {
        if (_corpseTimeLog.IsLoad())
        {
            return;
        }

        switch (corpsesState)
        {
            case CorpseState.FALLEN_DIE:
                FallenDieFixUpdate();
                break;
            case CorpseState.SCALDE_DIE:
                ScaldeDieFixUpdate();
                break;
            case CorpseState.WEAPON_DIE:
                WeaponDieFixUpdate();
                break;
            case CorpseState.DROWN_DIE:
                DrownDieFixUpdate();
                break;
            case CorpseState.BEYOND_BORDER_DIE:
                BeyondBorderDieFixUpdate();
                break;
            case CorpseState.EATEN_DIE:
                EatenDieFixUpdate();
                break;
            case CorpseState.FROZEN:
                FrozenFixUpdate();
                break;
            case CorpseState.CANCEL_FROZEN:
                CancelFrozenFixUpdate();
                break;
            case CorpseState.FIRE_RUN:
                FireRunFixUpdate();
                break;
            case CorpseState.FIRE_STAY:
                FireStayFixUpdate();
                break;
            // Both burned-out states share one step that turns off collisions and detection.
            case CorpseState.FIRE_STAY_BURN:
                FireBurnFixUpdate();
                break;
            case CorpseState.FIRE_BURN:
                FireBurnFixUpdate();
                break;
        }
    }

    /// <summary>
    /// 摔死固定更新方法
    /// </summary>
    protected void FallenDieFixUpdate()
    {
    }
    /// <summary>
    /// 烫死固定更新方法
    /// </summary>
    protected void ScaldeDieFixUpdate()
    {

    }

    /// <summary>
    /// 刺死固定更新方法
    /// </summary>
    protected void WeaponDieFixUpdate()
    {

    }
    /// <summary>
    /// 淹死固定更新方法
    /// </summary>
    protected void DrownDieFixUpdate()
    {

    }

    /// <summary>
    ///  边界外死亡类固定更新方法
    /// </summary>
    protected void BeyondBorderDieFixUpdate()
    {

    }

    /// <summary>
    /// 被吸血鬼咬死类型固定更新方法
    /// </summary>
    protected void EatenDieFixUpdate()
    {
    }

    /// <summary>
    /// 冻结类固定更新
    /// </summary>
    protected void FrozenFixUpdate()
    {
        // The body is made static again only if something changed it since FrozenInit. The state
        // then moves straight to CANCEL_FROZEN without resetting effectTimer, so the countdown
        // starts from what the timer holds, which is zero after Init.
        if (rigidbody2D.bodyType != RigidbodyType2D.Static)
        {
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            rigidbody2D.bodyType = RigidbodyType2D.Static;
        }
        // 直接转移状态，进入解冻状态倒计时
        SwitchState(CorpseState.CANCEL_FROZEN, false);
    }

    /// <summary>
    /// 解冻类固定更新
    /// </summary>
    protected void CancelFrozenFixUpdate()
    {
        // 到时间时将冻结解除
        if (effectTimer >= _frozenTime)
        {
            // Once effectTimer reaches _frozenTime the body becomes dynamic and unconstrained, but
            // the state stays CANCEL_FROZEN and the timer keeps growing by Time.deltaTime, which
            // inside FixedUpdate is the fixed step. With _frozenTime 3 and a 0.02 step, the thaw
            // comes after 150 steps.
            if (rigidbody2D.bodyType != RigidbodyType2D.Dynamic)
            {
                rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            }
            if (rigidbody2D.constraints != RigidbodyConstraints2D.None)
            {
                rigidbody2D.constraints = RigidbodyConstraints2D.None;
            }
        }
        // 解冻阶段计时器随时间增长
        effectTimer += Time.deltaTime;
    }


    protected void FireRunFixUpdate()
    {
        // 尚存火焰效果
        if (effectTimer < _fireTime)
        {
            // Turns the detector back on each step, since FireStayFixUpdate and FireBurnFixUpdate
            // switch it off.
            if (_dirCollidePart)
            {
                _dirCollidePart.SetActive(true);
            }

            Vector3 scaleVector = spriteRenderer.transform.localScale;
            // Sprite and detector are mirrored to match _fireSpeed's sign, so after CollideFront
            // flips the speed, the front child faces the new direction.
            if (_fireSpeed >= 0)
            {
                scaleVector.x = Mathf.Abs(scaleVector.x);
            }
            else
            {
                scaleVector.x = -Mathf.Abs(scaleVector.x);
            }
            // Moves the transform directly rather than through the rigidbody; the X position
            // freeze that follows keeps physics from adding its own horizontal motion, while
            // vertical movement stays free.
            transform.Translate(_fireSpeed * Time.deltaTime, 0f, 0f);
            spriteRenderer.transform.localScale = scaleVector;
            _dirCollidePart.transform.localScale = scaleVector;

            // 连锁反应
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

            // Example: with a 0.02 fixed step and _fireTime 5, the run lasts 250 steps before the
            // else branch ends it.
            effectTimer += Time.deltaTime;
        }
        else
        {
            // Constraints are lifted before FIRE_BURN, where FireBurnFixUpdate then makes the body
            // static and disables its collider.
            rigidbody2D.constraints = RigidbodyConstraints2D.None;
            SwitchState(CorpseState.FIRE_BURN, false);
        }
    }

    protected void FireStayFixUpdate()
    {
        // 尚存火焰效果
        if (effectTimer < _fireTime)
        {
            // A standing fire keeps its front detector off, so fire spreads from it only through
            // direct touches handled by FireStayCollision.
            if (_dirCollidePart)
            {
                _dirCollidePart.SetActive(false);
            }
            // 连锁反应
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

            effectTimer += Time.deltaTime;
        }
        else
        {

            rigidbody2D.constraints = RigidbodyConstraints2D.None;
            SwitchState(CorpseState.FIRE_STAY_BURN, false);
        }
    }

    protected void FireBurnFixUpdate()
    {
        // Each check writes only when the value differs, so repeating this every step changes
        // nothing after the first.
        if (collider2D.enabled)
        {
            collider2D.enabled = false;
        }

        if (rigidbody2D.bodyType != RigidbodyType2D.Static)
        {
            rigidbody2D.bodyType = RigidbodyType2D.Static;
        }

        if (_dirCollidePart)
        {
            _dirCollidePart.SetActive(false);
        }
    }

    #endregion

    #region 血迹处理相关方法

    /// <summary>
    /// 初始化血
    /// </summary>
    protected void InitBlood()
    {
        // 死亡初始血
        // 他的位置就是自己当前坐标
        Vector2 orignPoint = transform.position;
        // 他的方向就是十字方向
        Vector2[] directions = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
        // Rays go up, down, left and right from the transform's position, giving at most one
        // splatter per direction and four in all.
        for (int i = 0; i < directions.Length; i++)
        {
            // 血迹在上方时溅得距离减半
            float distance = _bloodDistance;
            if (directions[i] == Vector2.up)
            {
                distance /= 2f;
            }
            RaycastHit2D info = Physics2D.Raycast(orignPoint, directions[i], distance, _bloodLayer);
            // 如果射到了
            if (info)
            {
                // The splatter starts at the ray origin in the ray's direction, not at the hit
                // point; the hit only decides whether it is spawned.
                _meshSplatterManager.Spawn(_deathBloodMeshSettings, orignPoint, directions[i], _bloodColor);
            }
        }
    }

    #endregion

    /// <summary>
    ///  冻死的方法
    /// </summary>
    /// <param name="freezeTime"></param>
    public void FreezeCorpse(float freezeTime)
    {
        // 如果临时设置冻结时间，临时覆盖
        if (_frozenTime != freezeTime)
        {
            _frozenTime = freezeTime;
        }
        // 初始化
        effectTimer = 0f;
        // reset true replays the CANCEL_FROZEN animation even when the corpse is already thawing,
        // and effectTimer was just zeroed, so a new hit restarts the full countdown; FROZEN is
        // skipped on this path.
        SwitchState(CorpseState.CANCEL_FROZEN, true);
        // Needed for a corpse that has already thawed, since CancelFrozenFixUpdate only releases
        // the body and never freezes it.
        InitCancelFrozenState();
    }

    /// <summary>
    /// 临时摧毁的方法
    /// </summary>
    public void TemporaryDestruction()
    {
        // A disabled collider marks the corpse as already hidden, so a second call, or a call
        // after FireBurnFixUpdate disabled the collider, does nothing.
        if (collider2D.enabled == false)
        {
            return;
        }
        // foreach over a Transform visits only direct children; the corpse's own object stays
        // active, so its scripts keep running.
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }

        collider2D.enabled = false;
        rigidbody2D.bodyType = RigidbodyType2D.Static;
    }

    /// <summary>
    /// 设置为冻结状态下的动画
    /// </summary>
    public void SetFrozen()
    {
        // The velocity is cached because a static body loses it; CancelFrozen puts it back.
        _freezeVelocity = rigidbody2D.velocity;
        rigidbody2D.bodyType = RigidbodyType2D.Static;

        // Invoke finds CancelFrozen by name, so renaming that method means this path never makes
        // the body dynamic again.
        Invoke("CancelFrozen", _freezeRigidTime);
    }

    /// <summary>
    /// 解除冻结状态下的动画
    /// </summary>
    protected void CancelFrozen()
    {
        // Sets the body dynamic whatever state the corpse is in by then.
        rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        // 恢复速度缓存
        rigidbody2D.velocity = _freezeVelocity;
    }

    /// <summary>
    /// 设置当前尸体状态到指定状态
    /// </summary>
    /// <param name="state">设置后的状态</param>
    public void SwitchState(CorpseState state, bool reset, float normalizeTime = 0f)
    {
        // Without reset, switching to the current state does nothing, so the animation is not
        // restarted each step; with reset true, the state is set again and its animation replays
        // from normalizeTime.
        if (reset == false && corpsesState == state)
        {
            return;
        }
        corpsesState = state;
        PlayAnim(normalizeTime);
    }

    /// <summary>
    /// 初始化解冻状态
    /// </summary>

    protected void InitCancelFrozenState()
    {
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
        rigidbody2D.bodyType = RigidbodyType2D.Static;
    }
    /// <summary>
    /// 焚烧完毕的动画事件逻辑
    /// </summary>
    void BurnOver()
    {
        // 同临时摧毁效果
        foreach (Transform item in transform)
        {
            // Hides every direct child as TemporaryDestruction does, but leaves the collider and
            // body as FireBurnFixUpdate set them.
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 播放对应动画的方法
    /// </summary>
    /// <param name="normalizeTime"></param>
    protected void PlayAnim(float normalizeTime = 0f)
    {
        // normalizeTime is the start point in the clip, from 0 to 1, on layer 0; BEYOND_BORDER_DIE
        // and NONE leave the current animation playing.
        switch (corpsesState)
        {
            case CorpseState.FALLEN_DIE:
                animator.Play(_fallenDieAnimName, 0, normalizeTime);
                break;
            case CorpseState.SCALDE_DIE:
                animator.Play(_scaldeDieAnimName, 0, normalizeTime);
                break;
            case CorpseState.WEAPON_DIE:
                animator.Play(_weaponDieAnimName, 0, normalizeTime);
                break;
            case CorpseState.DROWN_DIE:
                animator.Play(_drownDieAnimName, 0, normalizeTime);
                break;
            case CorpseState.BEYOND_BORDER_DIE:
                break;
            case CorpseState.EATEN_DIE:
                animator.Play(_eatenDieAnimName, 0, normalizeTime);
                break;
            case CorpseState.FROZEN:
                animator.Play(_frozenDieAnimName, 0, normalizeTime);
                break;
            case CorpseState.CANCEL_FROZEN:
                animator.Play(_cancelFrozenAnimName, 0, normalizeTime);
                break;
            case CorpseState.FIRE_RUN:
                animator.Play(_fireRunAnimName, 0, normalizeTime);
                break;
            case CorpseState.FIRE_STAY:
                animator.Play(_fireStayAnimName, 0, normalizeTime);
                break;
            case CorpseState.FIRE_STAY_BURN:
                animator.Play(_fireStayBurnAnimName, 0, normalizeTime);
                break;
            case CorpseState.FIRE_BURN:
                animator.Play(_fireBurnAnimName, 0, normalizeTime);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 方向检测器
    /// </summary>
    protected GameObject _dirCollidePart;
    #endregion
}
