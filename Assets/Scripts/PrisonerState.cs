/*
 * Base for prisoner states, with empty virtual hooks for the calls StateManager forwards. Spawn
 * moves to NONE, and escaping moves to NoneTorch and spawns the next prisoner. Most death handlers
 * funnel into Die, which leaves a corpse, drops items, counts the death, switches to NoneTorch and
 * spawns the next prisoner. DieEaten and DieFire return null here.
 */
using UnityEngine;

/// <summary>
/// 囚犯状态的基类
/// </summary>
public class PrisonerState
{
    #region 生命周期
    public virtual void Init(Prisoner pri) { }

    public virtual void Reset(Prisoner pri) { }

    public virtual void OnUpdate(Prisoner pri) { }

    public virtual void OnFixedUpdate(Prisoner pri)
    {
        // Debug output is gated by a flag on the prisoner, so overriding states must call base to
        // keep it.
        if (pri.Get_debugState())
            DebugInfo();
    }

    protected virtual void DebugInfo() { }
    #endregion

    #region 碰撞与触发
    public virtual void CollisionEnter2D(Prisoner pri, Collision2D other) { }
    public virtual void CollisionStay2D(Prisoner pri, Collision2D other) { }
    public virtual void CollisionExit2D(Prisoner pri, Collision2D other) { }
    public virtual void TriggerEnter2D(Prisoner pri, Collider2D other) { }
    public virtual void TriggerStay2D(Prisoner pri, Collider2D other) { }
    public virtual void TriggerExit2D(Prisoner pri, Collider2D other) { }
    #endregion

    #region 囚犯动作
    public virtual void Move(Prisoner pri, float move) { }

    public virtual void Jump(Prisoner pri) { }

    /// <summary>
    /// 复活：回到未显示状态，由显示囚犯切换到地面
    /// </summary>
    public virtual void Spawn(Prisoner pri)
    {
        SwitchNewState(pri, StateManager.PrisonerStateEnum.NONE);
    }

    /// <summary>
    /// 逃脱（只有活着的囚犯能逃脱，见LiveState）
    /// </summary>
    public virtual void Escape(Prisoner pri, Collider2D escapeDoorCollider2D) { }

    /// <summary>
    /// 切换逃脱状态：囚犯离开，下一个囚犯出生
    /// </summary>
    public virtual void SwitchEscapeState(Prisoner pri)
    {
        SwitchNewState(pri, StateManager.PrisonerStateEnum.NoneTorch);
        pri.PrisonerSpawn();
    }
    #endregion

    #region 死亡
    public virtual Corpse DieWithWeapon(Prisoner pri) { return Die(pri, Corpse.CorpseState.WEAPON_DIE, pri.DieWeaponEvent); }
    public virtual Corpse DieFrozen(Prisoner pri) { return Die(pri, Corpse.CorpseState.FROZEN, pri.DieFrozenEvent); }
    /// <summary>
    /// Scald and out-of-bounds deaths pass no event.
    /// </summary>
    public virtual Corpse DieScalde(Prisoner pri) { return Die(pri, Corpse.CorpseState.SCALDE_DIE, null); }
    public virtual Corpse DieFallen(Prisoner pri) { return Die(pri, Corpse.CorpseState.FALLEN_DIE, pri.DieFallenEvent); }
    public virtual Corpse DieDrown(Prisoner pri) { return Die(pri, Corpse.CorpseState.DROWN_DIE, pri.DieDrownEvent); }
    public virtual Corpse DieBeyondBorder(Prisoner pri) { return Die(pri, Corpse.CorpseState.BEYOND_BORDER_DIE, null); }
    public virtual Corpse DieEaten(Prisoner pri) { return null; }
    public virtual Corpse DieFire(Prisoner pri) { return null; }

    /// <summary>
    /// 死亡：留下尸体，丢弃物品，记录死亡，切换到死亡状态（隐藏），下一个囚犯出生
    /// </summary>
    protected Corpse Die(Prisoner pri, Corpse.CorpseState type, System.Action dieEvent)
    {
        // An immortal prisoner leaves no corpse and keeps its current state, and the caller gets
        // null.
        if (pri.athanasy)
            return null;

        // The corpse is built first, from the prisoner's transform and velocity at this moment.
        // The event, item drop and death count follow.
        Corpse corpse = pri.CreateCorpse(type, pri.transform.position, pri.transform.localScale,
            pri.transform.eulerAngles, pri.rigidbody2D.velocity);
        if (dieEvent != null)
            dieEvent();
        pri.DropItem();

        LevelManager.GetInstance().AddDeathCount();
        // The narrator may be absent, so it is checked before use.
        if (NarratorSystem.GetInstance())
            NarratorSystem.GetInstance().SwitchDeathState();

        // The switch to the death state comes before the next prisoner spawns.
        SwitchNewState(pri, StateManager.PrisonerStateEnum.NoneTorch);
        pri.PrisonerSpawn();
        return corpse;
    }
    #endregion

    #region 工具
    /// <summary>
    /// 重置囚犯的运动信息
    /// </summary>
    protected void ResetPrisonerInformation(Prisoner pri)
    {
        // Clears motion and the list of objects underfoot, for subclasses that need a fresh start.
        pri.rigidbody2D.velocity = Vector2.zero;
        pri.PreVelocity = Vector2.zero;
        pri.isJumping = false;
        pri.StandOnObject.Clear();
    }

    protected void SwitchNewState(Prisoner pri, StateManager.PrisonerStateEnum state)
    {
        pri.SwitchNewState(state);
    }
    #endregion
}
