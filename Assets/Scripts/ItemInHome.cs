/*
 * Lobby object that fades in a tip sprite while the player stands in its trigger and loads a level
 * when the player presses Action2 there. Awake reads the active InControl device and runs Init,
 * which picks the sprite and position for current progress and destroys the object when it is not
 * unlocked, unless _alwaysShow is set. After that a small state machine runs: Player contact
 * switches to SHOW, leaving switches to HIDE, and HIDE returns to IDLE once the tip has faded out;
 * Update handles input and FixedUpdate handles fading.
 */
using UnityEngine;

/// <summary>
/// 大厅中显示物体的父类
/// <para>并非隐藏物的父类</para>
/// </summary>
public class ItemInHome : MonoBehaviour
{
    protected enum ItemState
    {
        NONE,
        IDLE,
        SHOW,
        HIDE,
        ENTER,
    }

    [Header("初始化配置")]
    [SerializeField]    // 总是显示
    protected bool _alwaysShow;

    [Header("隐藏物品的名称")]
    [SerializeField]
    protected string _itemName;
    [Header("解锁该物品的关卡")]
    [SerializeField]
    protected string _unlockLevelName;
    [Header("改变文字的关卡")]
    [SerializeField]
    protected int[] _levelNums;
    [Header("显示的文字")]
    [SerializeField]
    protected Sprite[] _showText;
    [Header("所在位置")]
    [SerializeField]
    protected Vector2[] _position;

    [Header("Component Setting")]
    [SerializeField]
    protected SpriteRenderer _tipSR;

    // 当前状态
    protected ItemState _itemState;
    // 计时器
    protected float _timer;
    // 控制器
    protected InControl.InputDevice input;

    [Header("进入的关卡名")]    // 进入的关卡名
    [SerializeField]
    protected string _lvlName = "Test May Cry";
    [Header("渐变时间")]    // 渐变时间
    [SerializeField]
    protected float _gradientTime = 1;
    [Header("隐藏延迟")]    // 隐藏延迟
    [SerializeField]
    protected float _hideDelay = 3;

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void Awake()
    {
        input = InControl.InputManager.ActiveDevice;

        Init();
    }

    /// <summary>
    /// 初始化方法
    /// <para>可封装方法，在子类中方便重写</para>
    /// </summary>
    protected virtual void Init()
    {
        // 初始化各组件
        InitComponent();

        // 初始化各种变量
        InitVariable();

        // 初始化状态
        InitState();
    }

    /// <summary>
    /// 初始化用到的Component的方法
    /// </summary>
    protected virtual void InitComponent()
    {

    }

    /// <summary>
    /// 初始化各种变量的方法
    /// </summary>
    protected virtual void InitVariable()
    {
        // _alwaysShow takes the first sprite and position and skips the progress check.
        if (this._alwaysShow)
        {
            this._tipSR.sprite = this._showText[0];
            this.transform.position = this._position[0];

            return;
        }

        int index = -1;
        int maxUnlockLevel = LevelDoor._MAX_UNLOCK_LEVEL;

        // _levelNums must be ascending; the loop keeps the last threshold not above the highest
        // unlocked level. With {1, 4, 7} and a maximum of 5, index ends at 1, so the second sprite
        // and position are used; _showText and _position need at least as many entries.
        for (int i = 0; i < this._levelNums.Length; i++)
        {
            if (this._levelNums[i] > maxUnlockLevel)
            {
                break;
            }

            index = i;
        }

        if (index == -1)
        {
            // Destroy takes effect at the end of the frame, so InitState still runs afterwards.
            Destroy(this.gameObject);

            return;
        }

        this._tipSR.sprite = this._showText[index];
        this.transform.position = this._position[index];
    }

    /// <summary>
    /// 状态初始化
    /// </summary>
    protected virtual void InitState()
    {
        if (this._alwaysShow)
        {
            SwitchState(ItemState.IDLE);

            return;
        }

        // The item stays only when the PlayerPrefs key made of _unlockLevelName plus "FinishExtra"
        // holds 1; a missing key or any other value destroys it.
        bool isComplete = false;
        if (PlayerPrefs.HasKey(this._unlockLevelName + "FinishExtra"))
        {
            if (PlayerPrefs.GetInt(this._unlockLevelName + "FinishExtra") == 1)
            {
                isComplete = true;
            }
            else
            {
                isComplete = false;
            }
        }
        else
        {
            isComplete = false;
        }

        if (!isComplete)
        {
            Destroy(this.gameObject);

            return;
        }

        // 切换状态
        SwitchState(ItemState.IDLE);
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected virtual void Update()
    {
        input = InControl.InputManager.ActiveDevice;

        InputUpdate();
    }

    protected virtual void InputUpdate()
    {
        // Only SHOW reacts to input; pressing Action2 there starts ENTER.
        switch (this._itemState)
        {
            case ItemState.SHOW:
                if (input.Action2)
                {
                    SwitchState(ItemState.ENTER);
                }
                break;
        }
    }

    /// <summary>
    /// 固定更新
    /// </summary>
    protected virtual void FixedUpdate()
    {
        switch (_itemState)
        {
            case ItemState.IDLE:
                FixUpdateIdle();
                break;
            case ItemState.SHOW:
                FixUpdateShow();
                break;
            case ItemState.HIDE:
                FixUpdateHide();
                break;
        }
    }

    /// <summary>
    /// 空闲状态的固定更新
    /// </summary>
    protected virtual void FixUpdateIdle()
    {

    }

    /// <summary>
    /// 渐变状态的固定更新
    /// </summary>
    protected virtual void FixUpdateShow()
    {
        // Alpha is not clamped, so it can end slightly above 1, which simply stops further
        // increases.
        if (this._tipSR.color.a < 1)
        {
            IncreaseAlpha();
        }
    }

    /// <summary>
    /// 隐藏状态的固定更新
    /// </summary>
    protected virtual void FixUpdateHide()
    {
        // _timer == 0 marks the first phase: fade fully in, then start the timer with the first
        // deltaTime. Once _timer reaches _hideDelay the tip fades out and the state returns to
        // IDLE. With _gradientTime 1 and _hideDelay 3 that is up to 1 s in, 3 s shown, about 1 s
        // out.
        if (this._timer == 0)
        {
            if (this._tipSR.color.a < 1)
            {
                IncreaseAlpha();
            }
            else
            {
                _timer += Time.deltaTime;
            }
        }
        else if (this._timer >= this._hideDelay)
        {
            if (this._tipSR.color.a > 0)
            {
                DecreaseAlpha();
            }
            else
            {
                SwitchState(ItemState.IDLE);
            }
        }
        else
        {
            _timer += Time.deltaTime;
        }
    }

    protected void IncreaseAlpha()
    {
        Color color = this._tipSR.color;
        // Alpha moves by 1/_gradientTime per second: with _gradientTime 0.5 a full fade takes 0.5
        // seconds.
        color.a += (1 / this._gradientTime) * Time.deltaTime;
        this._tipSR.color = color;
    }

    protected void DecreaseAlpha()
    {
        Color color = this._tipSR.color;
        color.a -= (1 / this._gradientTime) * Time.deltaTime;
        this._tipSR.color = color;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider2D)
    {
        CommonTriggerEnter(collider2D);
    }

    protected virtual void OnTriggerStay2D(Collider2D collider2D)
    {
        CommonTriggerEnter(collider2D);
    }

    protected virtual void OnTriggerExit2D(Collider2D collider2D)
    {
        CommonTriggerExit(collider2D);
    }

    protected void CommonTriggerEnter(Collider2D collider2D)
    {
        // Once ENTER has begun, player contact no longer switches back to SHOW.
        if (collider2D.CompareTag("Player") && _itemState != ItemState.ENTER)
        {
            SwitchState(ItemState.SHOW);
        }
    }

    protected void CommonTriggerExit(Collider2D collider2D)
    {
        if (collider2D.CompareTag("Player"))
        {
            SwitchState(ItemState.HIDE);
        }
    }

    protected virtual void SwitchState(ItemState itemState)
    {
        // Requesting the current state again is ignored, so the stay callback asking for SHOW
        // every step does not restart it; the field starts as NONE, so the first IDLE request runs
        // its initializer.
        if (this._itemState == itemState)
        {
            return;
        }

        _itemState = itemState;

        switch (_itemState)
        {
            case ItemState.IDLE:
                InitIdleState();
                break;
            case ItemState.SHOW:
                InitShowState();
                break;
            case ItemState.HIDE:
                InitHideState();
                break;
            case ItemState.ENTER:
                InitEnterState();
                break;
        }
    }

    protected virtual void InitIdleState()
    {
        
    }

    protected virtual void InitShowState()
    {
        
    }

    protected virtual void InitHideState()
    {
        // Resetting the timer to 0 sends FixUpdateHide back to its fade-in phase.
        _timer = 0;
    }

    protected virtual void InitEnterState()
    {
        // Disables the lobby Prisoner_LvRoom component before asking TransitionScene to load
        // _lvlName.
        Prisoner_LvRoom.instance.enabled = false;

        TransitionScene.GetInstance().LoadScene(this._lvlName, false);
    }
}
