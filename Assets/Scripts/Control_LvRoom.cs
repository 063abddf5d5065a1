/*
 * Player control for the level room. It adds a pause switch, an on/off switch for all input, and a
 * follower jump hint to the base controller. It declares its own _pauseResetSignal and
 * _openMenuEvent, separate from the base class's private ones, so InitEvent subscribes the audio
 * system to this class's event. LoadInput always allows input, so time recall is not used here.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
///     控制器，获取输入并封装
/// </summary>
[RequireComponent(typeof(Prisoner_LvRoom))]
public class Control_LvRoom : Control
{
    #region private

    private bool _pauseResetSignal;
    private bool _canControl        = true;

    [HideInInspector]
    public bool canPause            = true;

    #endregion private

    #region Event

    private event EventBase.EventDelegate _openMenuEvent;

    #endregion Event

    #region protected

    #region 初始化

    private void Start() { }
    protected override   void Init()
    {
        base.Init();
    }

    #endregion 初始化

    public  void Jump_PrologueOnClick() { _pri.Jump();}
    protected override   void InitEvent() { _openMenuEvent += AudioSystem.GetInstance().Play; }

    #region Update

    protected override   void Update()
    {
        // While control is off, Update and FixedUpdate skip everything, including the base checks.
        if (!_canControl)
            return;
        base.Update();
    }

    protected override   void FixedUpdate()
    {
        if (!_canControl)
            return;
        base.FixedUpdate();
    }

    #endregion Update

    /// <summary>
    ///     系统操作的输入
    /// </summary>
    protected override void SystemInput()
    {
        if (canPause && _pauseResetSignal)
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
        if (Input.GetAxis("ReStart") != 0 || input.Action4)
            GameSceneUI.GetInstance().Restart_Game();
    }

    #endregion protected

    #region methods

    /// <summary>
    ///     失能，让控制无效
    /// </summary>
    public void DisactiveControl()
    {
        // The Prisoner is stopped here because Move is no longer called while control is off.
        _canControl = false;
        _pri.Move(0);
    }

    public void ActiveControl() { _canControl = true; }

    public override void Jump()
    {
        base.Jump();
        // Only the first follower is told to prepare, and only when the list exists and is not
        // empty.
        if (Follower.Followers != null && Follower.Followers.Count > 0)
        {
            Follower.Followers[0].PrepareJump();
        }
    }

    protected override bool LoadInput() {return true;}

    #endregion methods
}
