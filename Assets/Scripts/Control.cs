/*
 * Reads keyboard, virtual and gamepad input and turns it into calls on the Prisoner on the same
 * object. Update refreshes the active gamepad, arms the time-recall signal, then runs system input
 * and the jump buffer. FixedUpdate runs movement and then the jump buffer again. Both stop early
 * when CheckCanUpdate fails: while a time load runs, during a reset or scene transition, or once
 * the level is complete. Subclasses override the virtual steps to limit or replace control.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
///     控制器，获取输入并封装
/// </summary>
[RequireComponent(typeof(Prisoner))]
public class Control : MonoBehaviour
{
    #region public

    #region 内部组件

    public Prisoner _pri;

    #endregion 内部组件

    #region 跳跃配置

    [Header("跳跃配置")]
    public float jumpBtnSaveTime = 0.3f;

    #endregion 跳跃配置

    protected bool _jumpButtonDown;


    public bool Get_jumpButtonDown() { return _jumpButtonDown;}

    #region Event

    private event EventBase.EventDelegate _openMenuEvent;

    #endregion Event

    #endregion public

    #region virtual

    public virtual void Reset()
    {
        _jumpButtonDown     = false;
    }

    #endregion virtual

    #region protected

    #region 生命周期

    protected virtual void Awake()
    {
        input = InControl.InputManager.ActiveDevice;
        Init();
    }

    #endregion 生命周期

    #region 初始化

    protected virtual void Init()
    {
        InitComponent();
        InitEvent();
    }

    protected virtual void InitComponent()
    {
        _pri = GetComponent<Prisoner>();
    }

    /// <summary>
    /// The audio system's Play is subscribed here so that SystemInput can raise UI_OPEN_MENU
    /// through this event.
    /// </summary>
    protected virtual void InitEvent() { _openMenuEvent += AudioSystem.GetInstance().Play; }

    #endregion 初始化

    #region Update

    protected virtual void Update()
    {
        // The device is fetched again every frame because the active gamepad can change; the
        // recall, pause and jump checks read it.
        input = InControl.InputManager.ActiveDevice;
        UpdateStartLoadingSignal();
        if (!CheckCanUpdate()) return;
        InputUpdate();
        JumpBtnUpdate();
    }

    protected virtual void FixedUpdate()
    {
        if (!CheckCanUpdate()) return;
        InputFixedUpdate();
        JumpBtnUpdate();
    }

    /// <summary>
    ///     处理获取输入
    /// </summary>
    protected virtual void InputUpdate() { SystemInput(); }

    /// <summary>
    ///     处理输入行为
    /// </summary>
    protected virtual void InputFixedUpdate() { Move(); }

    protected virtual bool CheckCanUpdate()
    {
        // All checks use the non-short-circuit &=, so LoadInput runs every call, and can start or
        // end a time load, even when a later check fails. TransitionState values up to TURN_OFF
        // count as idle.
        bool buffer = LoadInput();
        buffer &= CheckReset();
        buffer &= TransitionScene.GetInstance().GetTransitionState() <= TransitionScene.TransitionState.TURN_OFF;
        buffer &= !LevelManager.GetInstance().Get_isComplete();
        return buffer;
    }

    #endregion Update

    /// <summary>
    /// Jump buffer example with jumpBtnSaveTime 0.3: a press sets the flag and clears _timer. Each
    /// later call without a press adds Time.deltaTime, and the flag clears once the sum reaches
    /// 0.3. Update and FixedUpdate both call this and both add to _timer, so the buffer usually
    /// lasts less than 0.3 s of real time. Jump runs on every call while the flag is set.
    /// </summary>
    protected void JumpBtnUpdate()
    {
        bool jumpBtnDown = CrossPlatformInputManager.GetButtonDown("Jump") || input.Action1;                 //检测跳跃键
        if (jumpBtnDown)
        {
            _timer = 0;
            _jumpButtonDown = true;
        }
        else
        {
            _timer += Time.deltaTime;
            if (_timer >= jumpBtnSaveTime) _jumpButtonDown = false;
        }

        if (_jumpButtonDown)
        {
            Jump();
        }
    }

    protected virtual bool CheckReset() { return !GameSceneUI.GetInstance().Get_hasReset(); }

    private void UpdateStartLoadingSignal()
    {
        // Arms the signal only once the Recall axis and all four shoulder inputs are released, so
        // a recall input that is already held cannot start a load in LoadInput.
        if (TimeManager.GetInstance() && !TimeManager.GetInstance()._startLoadingSignal && Input.GetAxis("Recall") == 0 &&
            !input.LeftBumper && !input.RightBumper && !input.LeftTrigger && !input.RightTrigger)
            TimeManager.GetInstance()._startLoadingSignal = true;
    }

    protected virtual bool LoadInput()
    {
        if (!TimeManager.GetInstance())
            return true;

        // While loading, releasing every recall input, including the Gloab flag, ends the load.
        // Input stays blocked for any frame that is still in the LOAD state.
        if (TimeManager.GetInstance().GetLoadState() == TimeManager.TimeMode.LOAD && Input.GetAxis("Recall") == 0 &&
            !input.LeftBumper && !input.RightBumper && !input.LeftTrigger && !input.RightTrigger && !Gloab.IsTimeresumeDown) TimeManager.GetInstance().EndLoad();
        if (TimeManager.GetInstance().GetLoadState() == TimeManager.TimeMode.LOAD)
            return false;

        // A recall input starts a load only when the signal is armed. The player is stopped first
        // so that no movement carries into the load.
        if (Input.GetAxis("Recall") != 0 || input.LeftBumper || input.RightBumper || input.LeftTrigger || input.RightTrigger || Gloab.IsTimeresumeDown)
        {
            if (TimeManager.GetInstance()._startLoadingSignal)
            {
                _pri.Move(0);
                TimeManager.GetInstance().StartLoad();
                return false;
            }
        }
        return true;
    }

    /// <summary>
    ///     系统操作的输入
    /// </summary>
    protected virtual void SystemInput()
    {
        // Pause is edge-triggered: after a pause this flag stays false until a frame with neither
        // Pause nor Action3 down, so a held button pauses only once.
        if (_pauseResetSignal)
        {
            if (CrossPlatformInputManager.GetButtonDown("Pause") || input.Action3)
            {
                _pauseResetSignal = false;
                _openMenuEvent(null, EventBase.EventType.UI_OPEN_MENU);
                GameManager.GetInstance().Pause();
            }
        }

        if (!CrossPlatformInputManager.GetButtonDown("Pause") && !input.Action3)
            _pauseResetSignal = true;
        // Gloab.IsRuturn is a one-shot restart request and is cleared after use.
        if (Input.GetAxis("ReStart") != 0 || input.Action4 || (Gloab.IsRuturn == true))
        {
            GameSceneUI.GetInstance().Restart_Game();
            Gloab.IsRuturn = false;
        }
    }

    #endregion protected

    #region methods

    /// <summary>
    ///     用于处理移动的输入
    /// </summary>
    public virtual void Move()
    {
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        // Sources are tried in this order: the virtual axis, the d-pad, then the left stick.
        // Example: DPadLeft 0.8 and DPadRight 0 give h = -0.8; on a tie the right value is used.
        if (h == 0)
            h = (Mathf.Abs(input.DPadLeft) > input.DPadRight) ? -input.DPadLeft : input.DPadRight;
        if (h == 0)
            h = input.LeftStickX;
        _pri.Move(h);
    }

    /// <summary>
    ///     用于处理跳跃的输入
    /// </summary>
    public virtual void Jump() { _pri.Jump(); }

    #endregion methods

    #region private

    private float _timer;
    protected InControl.InputDevice input;
    private bool _pauseResetSignal;

    #endregion private
}
