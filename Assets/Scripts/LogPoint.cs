/*
 * Checkpoints that spawn and respawn the single player character. Static fields are shared by
 * every instance: LATEST_LOG_POINT marks the active checkpoint, _PRISONER holds the one character
 * and LAST_LOG_POINT the final checkpoint. Awake runs Init, and the first checkpoint activates
 * itself and starts its opening animation; touching a checkpoint with a prologue character makes
 * it the latest. Only the latest checkpoint's FixedUpdate acts: it starts a spawn when the
 * character is missing, ShowPrisoner creates or resets the character, parents it to sprite with
 * control off, and after a delay it is released and handed back to the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// 记录点
/// </summary>
public class LogPoint : MonoBehaviour
{
    #region 属性
    // 终止记录点
    public static LogPoint LAST_LOG_POINT = null;
    /// <summary>
    /// Shared by all checkpoints, so a respawn at any of them moves this same character instead of
    /// creating another.
    /// </summary>
    public static Prisoner _PRISONER = null;
    // 最新激活的记录点
    public static LogPoint LATEST_LOG_POINT = null;
    
    [Header("记录点属性配置")]
    [SerializeField]
    bool _isFirstLogPoint = false;      //是否是起始记录点
    [SerializeField]
    private bool _isLastLogPoint;       //是否是终止记录点
    [Header("人物配置")]
    [Tooltip("人物Prefab")]
    [SerializeField]
    private Prisoner _prisonerPrefab;    //人物对象prefab
    [Header("结束动画配置")]
    [SerializeField]
    private Animator _endPrologueAnimator;      //结束动画的animator
    [Header("组件配置")]
    [SerializeField]
    public Transform sprite;
    [HideInInspector]
    public Animator _animator;                  //animator组件
    [HideInInspector]
    public float _timer = 0f;                  //定时器
    /// <summary>
    /// Set by SpawnPrisoner and consumed once by the next FixedUpdate of the latest checkpoint.
    /// </summary>
    [HideInInspector]
    public bool _startSpawn = false;
    /// <summary>
    /// When false, the first spawn uses the OpenFirst animation and waits _stayTime; after that
    /// release it is set true, so later respawns use Open and _openAnimsLength.
    /// </summary>
    [Tooltip("第一记录点人物出生方式")]
    [SerializeField]
    public bool _firstLogPointIsInTheWayOfWalking = true;      //第一记录点人物出生方式

    /// <summary>
    /// Added to this checkpoint's position when ShowPrisoner creates or resets a character; with
    /// the default the character is placed 0.4 units below the checkpoint.
    /// </summary>
    [Header("属性配置")]
    [Tooltip("人物出生的位置偏移量")]
    [SerializeField]      //人物出生的位置偏移量
    private Vector3 _spawnPositionOff = new Vector3(0f, -0.4f, 0f);
    public Vector3 Get_spawnPositionOff() { return _spawnPositionOff; }
    /******************************************************************************************/
    [Header("动画配置")]
    [SerializeField]      //记录开启动画长度
    private float _openAnimsLength = 0.5f;
    [SerializeField]     //保持时间
    private float _stayTime = 1.0f;
    [SerializeField]      //待机动画名字
    private string _idleAnimName = "Idle";
    [SerializeField]      //开启动画名字
    private string _openAnimName = "Open";
    [SerializeField]      //开启动画名字
    private string _openFirstAnimName = "OpenFirst";
    [SerializeField]      //结束动画名字
    private string _endPrologueAnimName = "EndPrologueAnimation";
    /******************************************************************************************/
    // Event
    private event EventBase.EventDelegate _spawnEvent = null;
    private event EventBase.EventDelegate _activeLogPointEvent = null;   //记录点激活事件
    #endregion

    #region unity回调
    /// <summary>
    /// 生命周期函数：对像的Awake函数
    /// </summary>
    void Awake()
    {
        Init();
    }

    #endregion

    #region 初始化
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Order matters: the animator must be fetched before InitVariable, whose first-checkpoint
        // branch plays animations on it.
        InitInstance();
        InitComponent();
        InitVariable();
        // Subscribing here still comes before any ShowPrisoner call, because that only happens in
        // a later FixedUpdate.
        InitEvent();
    }
    #endregion

    #region 初始化实例
    /// <summary>
    /// 初始化实例
    /// </summary>
    private void InitInstance()
    {

        // 存储最后的记录点
        if (_isLastLogPoint)
        {
            LAST_LOG_POINT = this;
        }
    }
    #endregion

    #region 初始化组件
    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitComponent()
    {
        _animator = GetComponent<Animator>();
    }
    #endregion

    #region 初始化变量
    /// <summary>
    /// 初始化变量
    /// </summary>
    private void InitVariable()
    {
        // 初始化第一个记录点
        if (_isFirstLogPoint)
        {
            _animator.enabled = true;
            ActiveLogPoint();
            // The argument is the inverse of walking mode, so the default walking mode plays Open
            // and the other mode plays OpenFirst.
            SpawnPrisoner(!_firstLogPointIsInTheWayOfWalking);
        }
    }
    #endregion

    #region 初始化事件
    /// <summary>
    /// 初始化事件
    /// </summary>
    private void InitEvent()
    {
        // 音效播放初始化
        _spawnEvent += AudioSystem.GetInstance().Play;
    }
    #endregion

    #region 记录点功能实现
    /// <summary>
    /// 生命周期函数：对象的FixedUpdate函数
    /// </summary>
    void FixedUpdate()
    {
        // 非最新记录点，直接返回
        if (LATEST_LOG_POINT != this)
        {
            return;
        }

        // 判断是否达到过关条件
        if (LevelManager.GetInstance().rescuedCount >= LevelManager.GetInstance().Get_levelInformation().Get_targetCount())
        {
            // Once rescuedCount reaches the level's target count, no spawning or release happens
            // any more.
            return;
        }

        // 人物不存在，出生
        if (_PRISONER == null)
            SpawnPrisoner(!_firstLogPointIsInTheWayOfWalking);

        // 开始出生
        if (_startSpawn == true)
        {
            // Camera targets are cleared while the character is held at the checkpoint and are
            // added back when it is released below.
            ProCamera2D.Instance.RemoveAllCameraTargets();
            ShowPrisoner();
            // Parenting to sprite with local position zero makes the character follow the
            // checkpoint's animated sprite, overriding the offset placement that ShowPrisoner
            // used.
            _PRISONER.transform.SetParent(sprite);
            if (_firstLogPointIsInTheWayOfWalking)
            {
                _PRISONER.Move(0.001f);
            }
            _PRISONER.transform.localPosition = Vector3.zero;
            _timer = 0;     // 动画播放时间计时器
            _PRISONER.canControl = false;
            _startSpawn = false;
        }
        // 出生结束
        if (_PRISONER.transform.parent != null)
        {
            // 行走
            if (_firstLogPointIsInTheWayOfWalking)
            {
                // FixedUpdate reads Time.deltaTime as the fixed step, so with 0.5 and a 0.02 s
                // step the release comes after about 25 steps.
                if (_timer >= _openAnimsLength)
                {
                    // Clearing the parent ends this waiting block, which runs only while the
                    // character has a parent.
                    _PRISONER.transform.parent = null;
                    _PRISONER.canControl = true;
                    ProCamera2D.Instance.AddCameraTarget(_PRISONER.transform, 1f, 1f);
                }
                else
                {
                    _timer += Time.deltaTime;
                }
            }
            else
            {
                if(_timer >= _stayTime)
                { 
                    // The slow first-appearance path runs once; later respawns here use walking
                    // mode.
                    _firstLogPointIsInTheWayOfWalking = true;
                    _PRISONER.transform.parent = null;
                    _PRISONER.canControl = true;
                    ProCamera2D.Instance.AddCameraTarget(_PRISONER.transform, 1f, 1f);
                }
                else
                {
                    _timer += Time.deltaTime;
                }
            }
            
        }

    }
    #endregion

    #region 碰撞器
    /// <summary>
    /// 生命周期函数
    /// 普通触发器检测
    /// </summary>
    /// <param name="collider">检测到的碰撞器</param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        CommonTriggerEnter(collider);
    }
    /// <summary>
    /// 公共触发器检测
    /// </summary>
    /// <param name="collider">检测到的碰撞器</param>
    private void CommonTriggerEnter(Collider2D collider)
    {
        // 碰到人物
        if (collider.CompareTag("Player"))
        {
            // 碰到人物
            if (collider.transform.root.GetComponent<Prisoner_Prologue>() ||
                collider.transform.root.GetComponent<Prisoner_Prologue_In_Water>())
            {
                // 如果是终止记录点，播放结束动画
                if (_isLastLogPoint == true)
                {
                    // Pause
                    var controls = FindObjectsOfType<Control>();
                    // Disables every Control component in the scene so nothing moves during the
                    // closing animation.
                    foreach (var c in controls) {
                        c.enabled = false;
                    }
                    _endPrologueAnimator.Play(_endPrologueAnimName, 0, 0f);

                    SteamStats steam = FindObjectOfType<SteamStats>();
                    if (steam != null)
                    {
                        // The achievement is set and stats are stored only if it is found and not
                        // yet achieved, so repeated finishes do not store again.
                        Achievement_t achievement = steam.GetAchievement("ACH_FINISH_THE_PROLOGUE");
                        if (achievement != null && achievement.m_bAchieved != true)
                        {
                            achievement.m_bAchieved = true;
                            steam.SetAchievement("ACH_FINISH_THE_PROLOGUE");
                            steam.StoreStats();
                        }

                        // The completion stat is raised from 0 to 1 only once; higher values are
                        // left untouched.
                        Stat_t stat = steam.GetStatByID((int)StatID.finish_prologue_count);
                        if (stat != null && stat.m_iValue == 0)
                        {
                            stat.m_iValue = 1;
                            Debug.Log("存储状态" + stat.m_pchStatName);
                            steam.SetAchievement("ACH_FINISH_THE_PROLOGUE");
                            steam.StoreStats();
                        }
                    }
                    PlayerPrefs.SetInt("PrologueHasPass", 1);
                }
                // 激活记录点
                ActiveLogPoint();
            }
        }
    }
    #endregion

    #region 出生人物
    /// <summary>
    /// 设置人物跟随相机的属性
    /// </summary>
    /// <param name="pri">人物</param>
    private void SetCameraAttribute(Prisoner pri)
    {
        // 相机应用跟随人物
        ProCameraScript proCam = FindObjectOfType<ProCameraScript>();
        // Throws if the scene has no ProCameraScript; with follow type NONE the character is not
        // added as a target.
        ProCameraScript.followFunctionType followType = proCam.GetFollowFunctionType();
        if (followType != ProCameraScript.followFunctionType.NONE)
        {
            proCam.AddCameraTarget(pri.gameObject);
        }
    }

    /// <summary>
    /// 出生人物
    /// </summary>
    void ShowPrisoner()
    {

        // Fires the spawn event, which InitEvent bound to the audio system's Play, before any
        // state check, so the sound plays even if the reset below is skipped.
        _spawnEvent(this.gameObject, EventBase.EventType.SPAWN);

        // 出生人物

        if (_PRISONER)
        {
            // 非存活状态
            if (_PRISONER.GetCurrentState() != StateManager.PrisonerStateEnum.NoneTorch)
            {
                // An existing character is reset only in the NoneTorch state; otherwise it is left
                // as it is.
                return;
            }

            // 刷新角色
            _PRISONER.transform.position = this.transform.position + _spawnPositionOff;
            _PRISONER.currOxygen = _PRISONER.Get_maxOxygen();
            _PRISONER.ExitWater();
            _PRISONER.animator.SetBool("LowOxygen", false);
            if (_PRISONER.oxygenBar && _PRISONER.oxygenBar.activeInHierarchy)
                _PRISONER.oxygenBar.SetActive(false);
            _PRISONER.rigidbody2D.velocity = Vector2.zero;
            _PRISONER.isJumping = false;
            _PRISONER.slopeObject = null;
            // Clears movement history, ground contacts and buffered input so no motion from before
            // the respawn carries over.
            _PRISONER.Get_movingPath().StartNewPath();          // 刷新移动路径
            _PRISONER.PreVelocity = Vector2.zero;        // 清空移动历史
            _PRISONER.StandOnObject.Clear();                        // 清空脚下物体集合
            _PRISONER.control.Reset();                          // 清空输入记录
            _PRISONER.transform.eulerAngles = Vector3.zero;     // 重置倾斜
            _PRISONER.rigidbody2D.velocity = Vector2.zero;      // 刷新刚体速度与角速度
            _PRISONER.rigidbody2D.angularVelocity = 0;

            if (_PRISONER.GetComponent<HingeJoint2D>())
            {
                _PRISONER.LeaveRope();
            }
            _PRISONER.ExitWindZone();
            _PRISONER.frictionManager.SetFriction(PrisonerFrictionManager.FrictionState.AIR);
            _PRISONER.hasOverSpeed = false;
            _PRISONER.Spawn();
        }
        else
        {
            Debug.Log("position1:" + this.transform.position);
            Debug.Log("position2:" + this.transform.position + _spawnPositionOff);
            // With no character known, a new one is created from the prefab at the offset
            // position, then registered with the camera and the debug display.
            _PRISONER = Instantiate<Prisoner>(_prisonerPrefab, this.transform.position + _spawnPositionOff, Quaternion.identity);

            _PRISONER.ShowNewPrisoner();
            SetCameraAttribute(_PRISONER);

            if (DebugText.GetInstance())
            {
                DebugText.GetInstance().Prisoner = _PRISONER;

            }
        }

    }

    /// <summary>
    /// 出生人物
    /// </summary>
    /// <param name="isFirst">是否是第一个记录点</param>
    public void SpawnPrisoner(bool isFirst)
    {
        // Sets up the handoff to FixedUpdate: _startSpawn and a zeroed timer make it call
        // ShowPrisoner and then wait for the delayed release.
        _startSpawn = true;
        _animator.enabled = true;
        _timer = 0.0f;
        _animator.Play(_idleAnimName);
        // Reuses a prologue character already in the scene, if any, before FixedUpdate would
        // create a new one.
        if (!_PRISONER)
            _PRISONER = FindObjectOfType<Prisoner_Prologue>();
        if (isFirst == true)
        {
            _animator.Play(_openFirstAnimName, 0, 0f);
        }
        else
        {
            _animator.Play(_openAnimName, 0, 0f);
        }
    }
    #endregion

    #region 激活记录点功能
    /// <summary>
    /// 激活记录点
    /// </summary>
    private void ActiveLogPoint()
    {
        // Reactivating the current checkpoint does nothing, so the activation event fires once per
        // change of checkpoint.
        if (LATEST_LOG_POINT == this)
        {
            return;
        }
        LATEST_LOG_POINT = this;
        _activeLogPointEvent?.Invoke(gameObject, EventBase.EventType.ACTIVE_LOG_POINT);  // 激活记录点事件
    }
    #endregion

    #region 返回大厅
    public void Escape()
    {
        // 保存关卡信息
        LevelManager.GetInstance().SaveData();

        // 退出到主菜单场景
        TransitionScene.GetInstance().ReturnHome();
    }
    #endregion
}
