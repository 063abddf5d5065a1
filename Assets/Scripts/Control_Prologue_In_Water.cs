/*
 * Scripted swimmer that takes no input: each physics step it looks for the prologue prisoner, and
 * once that prisoner is within _workDist on x it calls Move(1) and Jump every step.
 */
using UnityEngine;

public class Control_Prologue_In_Water : Control {
	// 行为配置
	[Header("NPC 行为配置")]
	[SerializeField]private float _workDist = 10f;
	private bool _canWork;

	private Prisoner_Prologue _prisoner;

	protected override void FixedUpdate() {
		if(_canWork) {
			_pri.Move(1);
			Jump();
		}
		else if(!_prisoner) {
			_prisoner = FindObjectOfType<Prisoner_Prologue>();
		}
		else if(Mathf.Abs(_prisoner.transform.position.x - transform.position.x) <= _workDist) {
			_canWork = true;
		}
	}

	protected override bool CheckCanUpdate () {
		return false;
	}
	protected override bool CheckReset () {
		return !GameSceneUI.GetInstance().Get_hasReset();
	}
    protected override bool LoadInput () {
        return false;
    }
	protected override void SystemInput () {
	}
    public override void Move () {
    }
    public override void Jump () {
        base.Jump();
    }
}
