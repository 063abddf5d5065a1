/*
 * Tracks a prisoner's state as an enum and the matching PrisonerState object, and forwards every
 * lifecycle, collision, action and death call to that object. The state objects are static and
 * shared by every StateManager, so per-prisoner data belongs on the Prisoner passed in, not in
 * state fields. A switch runs the new state's Init and then Reset.
 */
using UnityEngine;

/// <summary>
/// 囚犯状态管理器
/// </summary>
public class StateManager
{
    public enum PrisonerStateEnum
    {
        NONE = 0,       //未显示的囚犯（生成时），受击僵直
        GROUND = 1,     //地面
        AIR = 2,        //空中
        SLOPE = 3,      //斜坡
        NoneTorch = 4   //死亡（隐藏）
    }

    #region 状态
    //采用静态成员，方便其它外部拥有该状态的对象到达该状态
    private static HitRecoverState HIT_RECOVER_STATE = new HitRecoverState();
    /// <summary>
    /// Shared by every manager, and SLOPE reuses GROUND_STATE.
    /// </summary>
    private static GroundState GROUND_STATE = new GroundState();
    private static AirState AIR_STATE = new AirState();
    private static DeathState DEATH_STATE = new DeathState();

    /// <summary>
    /// The manager starts as NONE with the hit-recover state, but Init has not run. A first switch
    /// to NONE is therefore ignored and never runs Init or Reset.
    /// </summary>
    private PrisonerStateEnum _prisonerStateEnum = PrisonerStateEnum.NONE;
    //当前状态
    private PrisonerState _currState = HIT_RECOVER_STATE;
    #endregion

    #region 状态切换
    /// <summary>
    /// 切换状态
    /// </summary>
    public void SwitchNewState(Prisoner pri, PrisonerStateEnum prisonerState)
    {
        // Switching from GROUND to SLOPE changes the enum, so GROUND_STATE's Init and Reset run
        // again even though the object is the same.
        if (_prisonerStateEnum == prisonerState) return;//赋值相同，无切换必要

        _prisonerStateEnum = prisonerState;

        switch (_prisonerStateEnum)
        {
            case PrisonerStateEnum.NONE:      _currState = HIT_RECOVER_STATE; break;
            case PrisonerStateEnum.GROUND:
            case PrisonerStateEnum.SLOPE:     _currState = GROUND_STATE; break;
            case PrisonerStateEnum.AIR:       _currState = AIR_STATE; break;
            case PrisonerStateEnum.NoneTorch: _currState = DEATH_STATE; break;
        }

        _currState.Init(pri);
        _currState.Reset(pri);
    }

    /// <summary>
    /// Returns the enum, which tells GROUND and SLOPE apart even though both use one object.
    /// </summary>
    public PrisonerStateEnum GetCurrentState() { return _prisonerStateEnum; }
    #endregion

    #region 当前状态的行为
    public void OnUpdate(Prisoner pri) { _currState.OnUpdate(pri); }
    public void OnFixedUpdate(Prisoner pri) { _currState.OnFixedUpdate(pri); }

    public void CollisionEnter2D(Prisoner pri, Collision2D other) { _currState.CollisionEnter2D(pri, other); }
    public void CollisionStay2D(Prisoner pri, Collision2D other) { _currState.CollisionStay2D(pri, other); }
    public void CollisionExit2D(Prisoner pri, Collision2D other) { _currState.CollisionExit2D(pri, other); }
    public void TriggerEnter2D(Prisoner pri, Collider2D other) { _currState.TriggerEnter2D(pri, other); }
    public void TriggerStay2D(Prisoner pri, Collider2D other) { _currState.TriggerStay2D(pri, other); }
    public void TriggerExit2D(Prisoner pri, Collider2D other) { _currState.TriggerExit2D(pri, other); }

    public void Move(Prisoner pri, float move) { _currState.Move(pri, move); }
    public void Jump(Prisoner pri) { _currState.Jump(pri); }
    public void Spawn(Prisoner pri) { _currState.Spawn(pri); }
    public void Escape(Prisoner pri, Collider2D escapeDoorCollider2D) { _currState.Escape(pri, escapeDoorCollider2D); }
    public void SwitchEscapeState(Prisoner pri) { _currState.SwitchEscapeState(pri); }

    /// <summary>
    /// Returns whatever the current state gives. The base class gives null for DieEaten and
    /// DieFire, and Die gives null for an immortal prisoner.
    /// </summary>
    public Corpse DieWithWeapon(Prisoner pri) { return _currState.DieWithWeapon(pri); }
    public Corpse DieFrozen(Prisoner pri) { return _currState.DieFrozen(pri); }
    public Corpse DieScalde(Prisoner pri) { return _currState.DieScalde(pri); }
    public Corpse DieFallen(Prisoner pri) { return _currState.DieFallen(pri); }
    public Corpse DieDrown(Prisoner pri) { return _currState.DieDrown(pri); }
    public Corpse DieBeyondBorder(Prisoner pri) { return _currState.DieBeyondBorder(pri); }
    public Corpse DieEaten(Prisoner pri) { return _currState.DieEaten(pri); }
    public Corpse DieFire(Prisoner pri) { return _currState.DieFire(pri); }
    #endregion
}
