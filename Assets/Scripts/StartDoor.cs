/*
 * Spawn door that opens when a level starts and then creates or resets the player character. Awake
 * runs Init, which records this as the shared instance and, unless a scene transition is in
 * progress, calls SpawnPrisoner; that optionally shakes the camera and triggers AutoDestroyBox
 * objects when no Prisoner exists yet, plays the door animations and sets startSpawn. FixedUpdate
 * then advances the timer while the time log is not loading, and once it reaches _openAnimsLength
 * calls ShowPrisoner, which fires the spawn sound event and either resets the existing character
 * or instantiates a new one.
 */
using UnityEngine;

/// <summary>
/// 出生点门类
/// </summary>
public class StartDoor : MonoBehaviour
{

    #region 属性
    /// <summary>
    /// Set in Awake; GetInstance falls back to a scene search when it is still empty or its object
    /// was destroyed.
    /// </summary>
    private static StartDoor instance = null;                   // 出生门总控脚本的唯一实例
    [Header("人物配置")]
    [Tooltip("人物Prefab")]
    [SerializeField]
    private Prisoner _normalPlayer;             //出生的人物对象Prefab

    [Header("震动配置")]
    [Tooltip("进入场景时是否震动")]
    [SerializeField]
    private bool _shakeEnter;
    [Header("组件配置")]
    [SerializeField]
    public Animator animator;                   // animator组件
    [SerializeField]
    public SpriteRenderer spriteRenderer;
    [SerializeField]
    private CameraShake _cameraShake;           //相机震动组件
    [SerializeField]
    private StartDoorTimeLog _timeLog;          //开始门关卡信息脚本

    /// <summary>
    /// Unlike a checkpoint's shared character, this reference belongs to the door, so each door
    /// creates its own character the first time it spawns.
    /// </summary>
    private Prisoner _prisoner = null;          //人物对象
    [HideInInspector]
    public float timer = 0f;                   //定时器
    [HideInInspector]
    public bool startSpawn = false;
    public bool debug = true;
    [Header("属性配置")]
    [Tooltip("人物出生的位置偏移量")]
    [SerializeField]   //人物出生的位置偏移量
    private Vector3 _spawnPositionOff = new Vector3(0f, -0.4f, 0f);
    public Vector3 Get_spawnPositionOff() { return _spawnPositionOff; }

    /******************************************************************************************/
    [Header("动画配置")]
    [SerializeField]      //记录开启动画长度
    private float _openAnimsLength = 0.5f;
    public float Get_openAnimsLength() { return _openAnimsLength; }
    [SerializeField]      //待机动画名字
    private string _idleAnimName = "Idle";
    public string Get_idleAnimName() { return _idleAnimName; }
    [SerializeField]      //开启动画名字
    private string _openAnimName = "Open";
    public string Get_openAnimName() { return _openAnimName; }

    /*****************************************************************************************/
    // Event
    private event EventBase.EventDelegate _spawnEvent;
    #endregion

    #region 出生门的全局唯一实例
    /// <summary>
    /// 获得出生门总控脚本的唯一实例
    /// </summary>
    /// <returns></returns>
    public static StartDoor GetInstance()
    {
        if (!instance)
        {
            instance = GameObject.FindObjectOfType<StartDoor>();
        }
        return instance;
    }
    #endregion

    #region 生命周期函数
    /// <summary>
    /// 生命周期函数：对像的Awake函数
    /// </summary>
    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// 生命周期函数：对象的FixedUpdate函数
    /// </summary>
    private void FixedUpdate()
    {
        // 关卡信息部分，判断是否加载
        if (_timeLog.IsLoad())
            return;

        // The timer is tested before it is increased, so with 0.5 and a 0.02 s fixed step
        // ShowPrisoner runs on about the 26th step.
        if (startSpawn)
        {
            if (timer >= _openAnimsLength)
            {
                ShowPrisoner();
                startSpawn = false;
                timer = 0;
            }
            timer += Time.deltaTime;
        }
    }

    #endregion

    #region 初始化

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        InitInstance();
        InitComponent();
        // InitVariable may start a spawn before InitEvent subscribes the sound; that still comes
        // before ShowPrisoner, which only runs from FixedUpdate.
        InitVariable();
        InitEvent();
    }

    /// <summary>
    /// 初始化实例
    /// </summary>
    private void InitInstance()
    {
        // 保存实例
        instance = this;
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitComponent()
    {
    }

    /// <summary>
    /// 初始化变量
    /// </summary>
    private void InitVariable()
    {
        // Spawning on load happens when there is no TransitionScene or it reports NONE; otherwise
        // Awake starts no spawn.
        if (!TransitionScene.GetInstance() || TransitionScene.GetInstance().GetTransitionState() == TransitionScene.TransitionState.NONE)
        {
            // 出生门刷新
            animator.enabled = true;
            SpawnPrisoner();
        }


    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    private void InitEvent()
    {
        // 音效播放初始化
        _spawnEvent += AudioSystem.GetInstance().Play;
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
        // added as a camera target.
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
        // The sound event fires before the state check, so it plays even when the reset below is
        // skipped.
        _spawnEvent(this.gameObject, EventBase.EventType.SPAWN);

        // 出生人物
        // 如果人物存在
        if (_prisoner)
        {
            // 非存活状态
            if (_prisoner.GetCurrentState() != StateManager.PrisonerStateEnum.NoneTorch)
            {
                // A character not in the NoneTorch state is left untouched.
                return;
            }

            // 刷新角色
            _prisoner.transform.position = this.transform.position + _spawnPositionOff;
            _prisoner.currOxygen = _prisoner.Get_maxOxygen();
            _prisoner.ExitWater();
            _prisoner.animator.SetBool("LowOxygen", false);
            if (_prisoner.oxygenBar && _prisoner.oxygenBar.activeInHierarchy)
                _prisoner.oxygenBar.SetActive(false);
            _prisoner.rigidbody2D.velocity = Vector2.zero;
            _prisoner.isJumping = false;
            _prisoner.slopeObject = null;
            // Movement history, ground contacts and buffered input are cleared so nothing from
            // before the respawn carries over.
            _prisoner.Get_movingPath().StartNewPath();          // 刷新移动路径
            _prisoner.PreVelocity = Vector2.zero;        // 清空移动历史
            _prisoner.StandOnObject.Clear();                        // 清空脚下物体集合
            _prisoner.control.Reset();                          // 清空输入记录
            _prisoner.transform.eulerAngles = Vector3.zero;     // 重置倾斜
            _prisoner.rigidbody2D.velocity = Vector2.zero;      // 刷新刚体速度与角速度
            _prisoner.rigidbody2D.angularVelocity = 0;

            if (_prisoner.GetComponent<HingeJoint2D>())
            {
                _prisoner.LeaveRope();
            }
            _prisoner.ExitWindZone();
            _prisoner.frictionManager.SetFriction(PrisonerFrictionManager.FrictionState.AIR);
            _prisoner.hasOverSpeed = false;
            _prisoner.Spawn();
        }
        else
        {
            // First spawn: the prefab copy is placed at the door plus _spawnPositionOff, 0.4 units
            // below by default, then registered with the camera and the debug display.
            _prisoner = Instantiate<Prisoner>(_normalPlayer, this.gameObject.transform.position + _spawnPositionOff, Quaternion.identity);

            _prisoner.ShowNewPrisoner();
            SetCameraAttribute(_prisoner);

            if (DebugText.GetInstance())
            {
                DebugText.GetInstance().Prisoner = _prisoner;
            }
        }
    }

    /// <summary>
    /// 出生人物
    /// </summary>
    public void SpawnPrisoner()
    {

        // 门震动
        if (_shakeEnter && FindObjectOfType<Prisoner>() == null)
        {
            // Shaking and box triggering happen only on the very first entry, when no Prisoner
            // exists in the scene and _shakeEnter is set.
            _cameraShake.Shake();
            var autoDestroyBoxes = FindObjectsOfType<AutoDestroyBox>();
            foreach (var autoDestroyBox in autoDestroyBoxes) autoDestroyBox.TriggerAutoDestroyBox();
        }

        // Together with a zeroed timer, this hands the delayed reveal to FixedUpdate.
        startSpawn = true;
        animator.enabled = true;
        timer = 0f;
        animator.Play(_idleAnimName);
        animator.Play(_openAnimName);
    }
    #endregion


}
