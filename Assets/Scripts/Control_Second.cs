/*
 * Control for a second character that stays idle until two or more Control components exist, then
 * runs the base Update and FixedUpdate; it reads input only in TimeManager load mode or in the
 * NoneTorch prisoner state.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Control_Second:Control {
	private bool _canControl = false;
	protected override void SystemInput () {
	}
	protected override void Update () {
        if(!_canControl) {
            var oldOne = FindObjectsOfType<Control>();
			// The count includes this one, so another Control must also exist.
			if(oldOne.Length < 2) return;
			else {
				_canControl = true;
			}
        }
        base.Update();
	}
	protected override void FixedUpdate () {
        if(!_canControl){
            var oldOne = FindObjectsOfType<Control>();
			if(oldOne.Length < 2) return;
			else {
				_canControl = true;
			}
        }
        base.FixedUpdate(); 
    }
    protected override bool LoadInput () {
		if(TimeManager.GetInstance().GetLoadState() == TimeManager.TimeMode.LOAD ||
		   _pri.GetCurrentState() == StateManager.PrisonerStateEnum.NoneTorch) {
			return true;
		}
		return false;
	}
}
