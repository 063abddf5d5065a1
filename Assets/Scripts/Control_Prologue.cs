/*
 * Player control for the prologue: Pause or Action3 fires the menu-open event, which plays audio,
 * and then pauses the game; the ReStart axis or Action4 restarts it.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Control_Prologue:Control {
    private bool _pauseResetSignal;   // 暂停菜单的的按键防抖信号，用于确保一直按Pause state只会触发一次 
    private event EventBase.EventDelegate _openMenuEvent;
	protected override void InitEvent () {
        _openMenuEvent += AudioSystem.GetInstance().Play;
	}
	private void Start () {
	}
	protected override void SystemInput () {
        // The signal is cleared on the press and set again only on a frame with neither key down,
        // so holding the key pauses once.
        if(_pauseResetSignal && (CrossPlatformInputManager.GetButtonDown("Pause") || input.Action3)) {
            _pauseResetSignal = false;
            _openMenuEvent(null,EventBase.EventType.UI_OPEN_MENU);
            GameManager.GetInstance().Pause();
        }    
        if(!CrossPlatformInputManager.GetButtonDown("Pause") && !input.Action3) {
            _pauseResetSignal = true;
        }

        // Debug
        if(Input.GetAxis("ReStart") != 0 || input.Action4) {
            GameSceneUI.GetInstance().Restart_Game();
        }
	}
    protected override bool LoadInput () {
        return true;
    }
}
