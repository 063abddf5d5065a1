/*
 * Runs a level-selection door: when the tagged Player enters its trigger it shows a tip object and
 * blocks pausing, and while the player stays inside, a submit press opens a chooser that freezes
 * time and shows one page per entry in _displaySprite through DisplayPad. Keys, D-pad, stick or
 * the Gloab flags set by PageClose buttons page through levels with clamping, and a second submit
 * on an unlocked level enters it. Level data is one LevelInformation per display sprite, built in
 * Init from Start, which also records the highest unlocked level in a static shared by all doors.
 * Subclasses hook in through the virtual init, input, UseDoor, EnterGame and LoadScene methods.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

// 关卡门对象
public class LevelDoor : MonoBehaviour
{

    [Header("其他配置")]
    [SerializeField] protected GameObject _tipObject;

    [Header("关卡展示")]
    [SerializeField] protected List<Sprite> _displaySprite = new List<Sprite>();
    [Header("额外条件")]
    [SerializeField] protected List<Sprite> _doneExtraSpriteList = new List<Sprite>();
    [SerializeField] protected List<Sprite> _notDoneExtraSpriteList = new List<Sprite>();
    float preTime;
    public int _chapterNum = 1;//章节号
    /// <summary>
    /// Encoded as chapter * 100 + level number and only raised, so it holds the largest value from
    /// all doors that have loaded.
    /// </summary>
    public static int _MAX_UNLOCK_LEVEL = 0;
    /// <summary>
    /// Gates InputUpdate; set in OnTriggerStay2D rather than OnTriggerEnter2D, and cleared on exit.
    /// </summary>
    protected bool _useThisDoor = false;                                        // 是否在关卡门附近，用于判定是否显示_tip
    protected bool _showChoose = false;
    protected int _curDisplay = 0;
    protected List<LevelInformation> _levelInfoList = new List<LevelInformation>();
    protected Control_LvRoom _control;
    bool _hasEnterGame = false;
    /// <summary>
    /// The three reset signals make input edge-triggered: an action fires once, then waits until
    /// the button or stick is released before it can fire again.
    /// </summary>
    public bool _axisResetSignal = false;
    protected InputDevice input;
    public bool _cancelResetSignal = false;
    public bool _submitResetSignal = false;
    protected bool _InThisDoor = false;//判断角色是否在Door中
    // Lift Cycle ------------------------
    protected void Awake()
    {
        input = InputManager.ActiveDevice;
    }
    void Start()
    {
        //就是这里有用处，在start初始化
        Init();
        // Unsubscribed in OnDestroy, so the static event stops calling a destroyed door.
        PauseMenu.LanguageChangedEvent += languageChange;
    }
    void OnDestroy() {
        PauseMenu.LanguageChangedEvent -= languageChange;
    }
    
    void languageChange(GameObject sender, EventBase.EventType eventType) {
        // Reruns UseDoor with the current state so subclasses reload the tip sprite in the new
        // language.
        UseDoor(_useThisDoor);
    }
    /// <summary>
    /// 初始化关卡门信息
    /// </summary>
    protected void Init()
    {
        InitComponent();
        InitVariable();
        InitLevelInfo();
        UseDoor(false);
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected virtual void InitComponent()
    {
        // Update calls this again whenever _control is missing, so the door picks up a
        // Control_LvRoom that appears later.
        _control = FindObjectOfType<Control_LvRoom>();
    }

    /// <summary>
    /// 初始化变量
    /// </summary>
    protected virtual void InitVariable()
    {
    }

    /// <summary>
    /// 初始化关卡信息
    /// </summary>
    protected void InitLevelInfo()
    {

        LoadLevelInfomation();



    }

    protected virtual void Update()
    {
        // Refreshed each frame so input follows whichever device is currently active.
        input = InputManager.ActiveDevice;
        InputUpdate();
        if (!_control)
        {
            InitComponent();
        }
    }

    /// <summary>
    /// 输入判定
    /// </summary>
    protected virtual void InputUpdate()
    {
        if (!_useThisDoor)
        {
            return;
        }

        //手柄按键
        bool cancel = input.Action3;

        // A fresh Action2 press or the chooser's Gloab flag triggers here; the first opens the
        // chooser, the second enters the level shown, and a locked level leaves the chooser open.
        if (_submitResetSignal && input.Action2 || Gloab.IsStartChoose == true)
        {
            Gloab.IsStartChoose = false;
            _submitResetSignal = false;
            if (!_showChoose)
            {
                ShowChoose();
            }

            else
            {
                // Returning here also skips the cancel and paging checks for this frame.
                if (!_levelInfoList[_curDisplay].Get_isUnlock())
                    return;
                HideChoose();
                EnterGame();
            }
        }

        else if (!input.Action2)
        {
            _submitResetSignal = true;
        }

        if (cancel && _cancelResetSignal || Gloab.IsClose == true)
        {
            Gloab.IsClose = false;
            _cancelResetSignal = false;
            if (_showChoose)
            {
                HideChoose();
            }
        }
        else if (!cancel)
        {
            _cancelResetSignal = true;
        }


        if (_showChoose)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D) || Gloab.IsRightPage == true|| ((input.DPadRight || input.LeftStickX > 0) && _axisResetSignal))
            {
                _axisResetSignal = false;
                _curDisplay++;
                // Clamped at both ends, so paging past the first or last level stays there instead
                // of wrapping.
                if (_curDisplay >= _levelInfoList.Count)
                {
                    _curDisplay = _levelInfoList.Count - 1;
                }
                DisplaySprite();
                Gloab.IsRightPage = false;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A) || Gloab.IsLeftPage == true || ((input.DPadLeft || input.LeftStickX < 0) && _axisResetSignal))
            {
                _axisResetSignal = false;
                _curDisplay--;
                if (_curDisplay < 0)
                {
                    _curDisplay = 0;
                }
                DisplaySprite();
                Gloab.IsLeftPage = false;
            }

            // The axis rearms only with the D-pad released and the stick exactly at zero, so one
            // push moves one page.
            if (!input.DPadLeft && !input.DPadRight && input.LeftStickX == 0)
            {
                _axisResetSignal = true;
            }
        }
    }

    // Trigger events -------------------
    /// <summary>
    /// 角色进入关卡门范围触发时间
    /// </summary>
    /// <param name="collider2D"></param>
    protected void OnTriggerEnter2D(Collider2D collider2D)
    {
        // Enter shows the tip and blocks pausing, but _useThisDoor only becomes true in
        // OnTriggerStay2D, so input is accepted from the next stay callback on.
        if (!_useThisDoor && collider2D.gameObject.CompareTag("Player"))
        {
            UseDoor(true);
            _control.canPause = false;
            _InThisDoor = true;
            Gloab.IsInBasket = true;
        }
        
    }

    protected void OnTriggerStay2D(Collider2D collider2D)
    {
        if (!_useThisDoor && collider2D.gameObject.CompareTag("Player"))
        {
            _useThisDoor = true;
            UseDoor(true);
            _control.canPause = false;
            Debug.Log("OnTriggerStay2D");
            Gloab.IsInBasket = true;
        }
    }

    /// <summary>
    /// 角色离开关卡门范围触发时间
    /// </summary>
    /// <param name="collider2D"></param>
    protected void OnTriggerExit2D(Collider2D collider2D)
    {
        if (_useThisDoor && collider2D.gameObject.CompareTag("Player"))
        {
            HideChoose();
            UseDoor(false);
            _useThisDoor = false;
            _control.canPause = true;
            _InThisDoor = false;
            Gloab.IsInBasket = false;
        }
    }

    public void ShowChoose()
    {
        // Time is frozen while choosing; HideChoose and EnterGame restore timeScale to 1.
        Time.timeScale = 0;
        //找出解锁到的最高章节

        for (int i = (_levelInfoList.Count - 1); i >= 0; i--)
        {
            if (_levelInfoList[i].Get_isUnlock() == true)
            {
                _curDisplay = i;
                break;
            }
        }
        DisplaySprite();
        _showChoose = true;
        _control.DisactiveControl();
        Prisoner_LvRoom.instance.rigidbody2D.velocity = Vector2.zero;
        Prisoner_LvRoom.instance.animator.enabled = false;
    }

    protected void HideChoose()
    {
        Time.timeScale = 1;
        DisplayPad.GetInstance().Hide();
        _showChoose = false;
        _control.ActiveControl();
        _control.Reset();
        if (Prisoner_LvRoom.instance)
        {
            Prisoner_LvRoom.instance.animator.enabled = true;
        }
    }

    /// <summary>
    /// 根据关卡信息显示图片和信息
    /// </summary>
    public void DisplaySprite()
    {
        Debug.Log("cur cap :" + _chapterNum);

        DisplayPad.GetInstance().Show(_displaySprite, _doneExtraSpriteList, _notDoneExtraSpriteList, _levelInfoList, _curDisplay);
    }

    /// <summary>
    /// 激活关卡门，触发_tip的显示
    /// </summary>
    /// <param name="use"></param>
    protected virtual void UseDoor(bool use)
    {
        _tipObject.SetActive(use);
    }

    /// <summary>
    /// 进入具体游戏关卡场景
    /// </summary>
    public virtual void EnterGame()
    {
        // Stops a second call from loading the scene again.
        if (_hasEnterGame)
        {
            return;
        }

        if (!_levelInfoList[_curDisplay].Get_isUnlock())
        {
            Debug.Log("当前关卡未解锁");
            return;
        }
        Time.timeScale = 1;
        Prisoner_LvRoom.instance.enabled = false;
        Debug.Log("点击选关完成！");
        AudioSystem.GetInstance().Play(null, EventBase.EventType.ENTER_SCENE);
        LoadScene();


        _hasEnterGame = true;
    }
    protected virtual void LoadScene()
    {
        Debug.Log("cur num : " + _chapterNum);

        // Chapter plus one-based level, e.g. chapter 2 with _curDisplay 0 gives "S2-1".
        string sceneName = "S" + _chapterNum.ToString() + "-" + (_curDisplay + 1).ToString();

        TransitionScene.GetInstance().LoadScene(sceneName, false);
    }

    protected void LoadLevelInfomation()
    {
        string tempName = "S" + _chapterNum.ToString() + "-";


        int curmax = 0;
        // The count of _displaySprite sets the number of levels; each call appends to
        // _levelInfoList, so this relies on Init running once.
        for (int i = 0; i < _displaySprite.Count; i++)
        {
            string tempinfo = tempName + (i + 1).ToString();
            if (i != _displaySprite.Count - 1)
            {
                tempinfo = tempName + (i + 1).ToString();
            }
            _levelInfoList.Add(new LevelInformation(tempinfo));
            if (_levelInfoList[_levelInfoList.Count - 1].Get_isUnlock() == true)
            {
                // Keeps the last unlocked index seen, e.g. chapter 1 with levels 1 to 3 unlocked
                // gives 103.
                curmax = _chapterNum * 100 + i + 1;
                Debug.Log("max level is : " + curmax);
            }
        }
        if (curmax > _MAX_UNLOCK_LEVEL) _MAX_UNLOCK_LEVEL = curmax;
    }
}
