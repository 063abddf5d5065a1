/*
 * Base for living prisoner states. Each physics step it places the ground-check box under the Body
 * collider, prunes objects no longer underfoot, and runs the fall-death check, which can end the
 * step early. It then records velocity, casts wall rays, reports over-speed once and updates
 * oxygen. It also turns eaten and fire deaths into corpses, which the base class does not.
 */
using UnityEngine;

/// <summary>
/// 存活状态的基类（地面、空中）
/// </summary>
public class LiveState : PrisonerState
{
    private const float _costOxygenPerSecond = 20.0f; //水中每秒钟消耗的氧气量

    public override void OnFixedUpdate(Prisoner pri)
    {
        base.OnFixedUpdate(pri);

        //地面检测区域：Body碰撞盒下方
        Vector2 bodyCenter = pri.transform.Find("Body").GetComponent<Collider2D>().bounds.center;
        // Box width is collision width plus an offset, and its height is the raycast distance. It
        // is centred collisionHeight below the Body centre. For example, width 1, offset 0.1 and
        // distance 0.05 give a 1.1 by 0.05 box.
        pri._groundedSize = new Vector2(pri.Get_collisionWidth() + pri.Get_groundedSizeOff(), pri.Get_RaycastDistance());
        pri._groundedPoint = new Vector2(bodyCenter.x, bodyCenter.y - pri.Get_collisionHeight());

        CheckGrounded(pri);

        // After a fall death the state has already switched, so the rest of this step is skipped.
        if (CheckFallenDie(pri))
            return;
        // PreVelocity is written only after CheckFallenDie, so during that check it still holds
        // the previous step's velocity.
        pri.PreVelocity = pri.rigidbody2D.velocity;

        CheckWall(pri);

        //超速
        if (!pri.hasOverSpeed && pri.rigidbody2D.velocity.magnitude >= pri.Get_dieVelocity())
        {
            pri.hasOverSpeed = true;
            pri.OverSpeedEvent();
        }

        UpdateOxygen(pri);
    }

    public override void OnUpdate(Prisoner pri)
    {
        base.OnUpdate(pri);
        pri.Get_movingPath().Update();
    }

    //被吃、火焰：只有活着的囚犯（死亡状态没有这两种的重载）
    public override Corpse DieEaten(Prisoner pri) { return Die(pri, Corpse.CorpseState.EATEN_DIE, null); }
    public override Corpse DieFire(Prisoner pri) { return Die(pri, Corpse.CorpseState.FIRE_RUN, null); }

    #region 移动
    /// <summary>
    /// 移动时面向移动方向（悬崖检测和尸体朝向读取精灵的朝向）
    /// </summary>
    public override void Move(Prisoner pri, float move)
    {
        base.Move(pri, move);
        if (move != 0)
        {
            Vector3 scale = pri.spriteRenderer.transform.localScale;
            // The sign of the move is applied while the magnitude of the scale is kept. A move of
            // 0 keeps the last facing.
            scale.x = Mathf.Sign(move) * Mathf.Abs(scale.x);
            pri.spriteRenderer.transform.localScale = scale;
        }
    }
    #endregion

    #region 逃脱
    public override void Escape(Prisoner pri, Collider2D escapeDoorCollider2D)
    {
        base.Escape(pri, escapeDoorCollider2D);
        // Escape only proceeds for colliders tagged EscapeDoor; anything else is ignored.
        if (!escapeDoorCollider2D.CompareTag("EscapeDoor"))
            return;

        escapeDoorCollider2D.GetComponent<EscapeDoor>().Escape();
        SwitchEscapeState(pri);
    }
    #endregion

    #region 检测
    /// <summary>
    /// 移除已经不在脚下的物体
    /// </summary>
    protected virtual void CheckGrounded(Prisoner pri)
    {
        Collider2D[] colliders =
            Physics2D.OverlapBoxAll(pri._groundedPoint, pri._groundedSize, 0.0f, pri.Get_WhatIsGrounded());
        // This only removes objects that are no longer overlapping the box; it never adds any.
        pri.StandOnObject.RemoveAll(obj => !System.Array.Exists(colliders, c => c.gameObject == obj));
    }

    /// <summary>
    /// 速度突变致死检测，由子类实现
    /// </summary>
    protected virtual bool CheckFallenDie(Prisoner pri)
    {
        return false;
    }

    /// <summary>
    /// 左右墙壁检测
    /// </summary>
    protected virtual bool CheckWall(Prisoner pri)
    {
        // Both rays start at the prisoner's position, reach one collision width, and are stored on
        // the prisoner for other code to read.
        pri.raycastLeft = Physics2D.Raycast(pri.transform.position, Vector2.left, pri.Get_collisionWidth(), pri.Get_WhatIsGrounded());
        pri.raycastRight = Physics2D.Raycast(pri.transform.position, Vector2.right, pri.Get_collisionWidth(), pri.Get_WhatIsGrounded());
        return pri.raycastLeft || pri.raycastRight;
    }
    #endregion

    #region 状态切换
    protected void Fly(Prisoner pri)
    {
        SwitchNewState(pri, StateManager.PrisonerStateEnum.AIR);
    }

    protected virtual void Land(Prisoner pri)
    {
        SwitchNewState(pri, StateManager.PrisonerStateEnum.GROUND);
    }
    #endregion

    #region 氧气
    /// <summary>
    /// 水中消耗氧气，氧气耗尽溺亡；水外回复氧气
    /// </summary>
    private void UpdateOxygen(Prisoner pri)
    {
        if (pri.Get_isInWater())
        {
            // Oxygen is clamped at 0. With 100 oxygen it lasts 5 s under water. LowOxygen is set
            // true here but never set false.
            pri.currOxygen = Mathf.Max(pri.currOxygen - _costOxygenPerSecond * Time.deltaTime, 0);
            pri.animator.SetBool("LowOxygen", true);
        }
        else
        {
            pri.currOxygen = Mathf.Min(pri.currOxygen + pri.Get_recoverOxygenPerSecond() * Time.deltaTime, pri.Get_maxOxygen());
        }

        if (pri.oxygenBar)
        {
            // The bar shows only below full oxygen. Its x scale is the oxygen fraction, for
            // example 50 of 100 gives 0.5.
            pri.oxygenBar.SetActive(pri.currOxygen < pri.Get_maxOxygen());
            Vector3 scale = pri.oxygenBar.transform.localScale;
            scale.x = pri.currOxygen / pri.Get_maxOxygen();
            pri.oxygenBar.transform.localScale = scale;
        }

        // The death goes through Prisoner.DieDrown rather than this state's own handler.
        if (pri.currOxygen <= 0)
            pri.DieDrown();
    }
    #endregion
}
