/*
 * Replaces movement so that only the virtual Horizontal axis is read, and the player cannot move
 * while grounded.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// 玩家在地面上无法移动
/// </summary>
[RequireComponent(typeof(Prisoner))]
public class Control_Cant_Move_Ground : Control
{
	/// <summary>
	/// 移动函数
	/// </summary>
	public override void Move()
    {
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        // Input is zeroed only in the GROUND state; in any other state it passes through.
        if (_pri.GetCurrentState() == StateManager.PrisonerStateEnum.GROUND)    //如果在地面上的话
        {
            h = 0;
        }
        _pri.Move(h);
    }
}
