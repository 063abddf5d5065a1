/*
 * Drives the prisoner on the ground, calling the LiveState base first in each step. CheckGrounded
 * keeps StandOnObject filled with every collider in the grounded box, and calls Fly once nothing
 * but the prisoner's own colliders is left. Both Reset and CheckGrounded put ground friction in
 * place. Move brakes, turns or accelerates along X. Jump either launches upward with a capped
 * speed or, while the prisoner is already falling fast, kills it instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundState : LiveState
{
    public override void Init(Prisoner pri)
    {
        base.Init(pri);
    }

    public override void Reset(Prisoner pri)
    {
        base.Reset(pri);
        pri.hasOverSpeed = false;
        pri.animator.Play("Idle");
        pri.animator.SetBool("isJump", false);
        pri.frictionManager.SetFriction(PrisonerFrictionManager.FrictionState.GROUND);
    }

    protected override void DebugInfo()
    {
        base.DebugInfo();
        Debug.Log("Ground State" + Time.frameCount);
    }

    protected override void CheckGrounded(Prisoner pri)
    {
        base.CheckGrounded(pri);
        Collider2D[] colliders =
            Physics2D.OverlapBoxAll(pri._groundedPoint, pri._groundedSize, 0.0f, pri.Get_WhatIsGrounded());
        // The colliders are copied into a list so the prisoner's own colliders can be removed. The
        // loop runs backward so RemoveAt does not shift entries that have not been visited yet.
        List<Collider2D> l = new List<Collider2D>(colliders);

        for (int i = l.Count-1; i >= 0; i--)
        {
            if (l[i].gameObject == pri.gameObject || l[i] == pri.collider2D)
            {
                l.RemoveAt(i);
            }
        }

        if (l.Count <= 0)
        {
            Fly(pri);
        }
        else
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!pri.StandOnObject.Contains(l[i].gameObject))
                {
                    pri.StandOnObject.Add(l[i].gameObject);
                }
            }
            // SetFriction may turn this into snowball friction when the only object stood on is
            // tagged SnowBall.
            pri.frictionManager.SetFriction(PrisonerFrictionManager.FrictionState.GROUND);
        }
    }

    public override void CollisionEnter2D(Prisoner pri, Collision2D other)
    {
        base.CollisionEnter2D(pri, other);
    }

    /// <summary>
    /// Uses the same single-axis test as the airborne check; only the log text differs.
    /// </summary>
    protected override bool CheckFallenDie(Prisoner pri)
    {
        base.CheckFallenDie(pri);
        if (Mathf.Abs(pri.PreVelocity.x - pri.rigidbody2D.velocity.x) > Mathf.Abs(pri.PreVelocity.y - pri.rigidbody2D.velocity.y))
        {
            if (Mathf.Abs(pri.PreVelocity.x - pri.rigidbody2D.velocity.x) >= pri.Get_dieVelocity())
            {
                Debug.Log("Ground: Die for acceleration X");
                DieFallen(pri);
                return true;
            }
        }
        else
        {
            if (Mathf.Abs(pri.PreVelocity.y - pri.rigidbody2D.velocity.y) >= pri.Get_dieVelocity())
            {
                Debug.Log("Ground: Die for acceleration Y");
                DieFallen(pri);
                return true;
            }
        }
        return false;
    }

    public override void Move(Prisoner pri, float move)
    {
        base.Move(pri, move); // 检测是否落水

        if (move != 0)
        {
            pri.WalkEvent();
        }

        Vector2 velocity = pri.rigidbody2D.velocity;
        float xV = velocity.x;
        // With input released on the ground, X stops at once in water. Otherwise, speeds of at
        // least half maxSpeed are halved on each call: with maxSpeed 6, xV 5 becomes 2.5, and
        // since 2.5 is under 3 it is then left to friction.
        if (move == 0) // 如果操作量为0
        {
            if (!pri.Get_isInWindZone())
            {
                //移除以水滴模式进行移动
                if (pri.Get_isInWater())//如果在水中
                {
                    pri.rigidbody2D.velocity = new Vector2(0, velocity.y);//速度为平行于平面的0
                }
                else if (Mathf.Abs(xV) >= pri.Get_maxSpeed()/2)
                {
                    pri.rigidbody2D.velocity = new Vector2(xV/2, velocity.y);
                }
            }
        }
        else if (xV*move < 0) // 操作和当前方向相反（掉头）
        {
            if (pri.Get_isInWindZone())
            {
                pri.rigidbody2D.AddForce(Vector2.right*move*pri.Get_moveForce());
            }
            else
            {
                pri.rigidbody2D.velocity = new Vector2(0, velocity.y);
                pri.rigidbody2D.AddForce(Vector2.right*move*pri.Get_moveForce());
            }
        }
        else if (Mathf.Abs(xV) <= 0.05f) //移动方向和当前方向一致但速度几乎为0
        {
            pri.rigidbody2D.velocity = new Vector2(Mathf.Sign(move)*pri.Get_startSpeed(), velocity.y);
            pri.rigidbody2D.AddForce(Vector2.right*move*pri.Get_moveForce());
        }
        else if (Mathf.Abs(xV) < pri.Get_maxSpeed()) //清场面添加速度
        {
            pri.rigidbody2D.AddForce(Vector2.right*move*pri.Get_moveForce());
        }
        else if (!pri.Get_isInWindZone() && Mathf.Abs(xV) > pri.Get_maxSpeed()) //移动方向和当前方向一致但速度超过最大值
        {
            velocity = new Vector2(Mathf.Sign(move)*pri.Get_maxSpeed(), velocity.y);
            pri.rigidbody2D.velocity = velocity;
        }
    }

    public override void Jump(Prisoner pri)
    {
        base.Jump(pri);
        // isJumping, which AirState.Land clears, blocks a second jump.
        if (!pri.isJumping)
        {
            // A jump pressed while moving down with PreVelocity of at least dieVelocity counts as
            // a fatal fall rather than a jump.
            if (pri.rigidbody2D.velocity.y < 0)
            {
                if ((pri.PreVelocity - Vector2.zero).magnitude >= pri.Get_dieVelocity())
                {
                    Vector2 vel = pri.rigidbody2D.velocity;
                    Debug.Log(vel.y + "  pre:" + pri.PreVelocity.y);
                    Debug.Log("Die");
                    DieFallen(pri);
                    return;
                }
            }

            pri.animator.Play("Jump");
            pri.animator.SetBool("isJump", true);
            pri.JumpEvent();
            Fly(pri);
            pri.isJumping = true;
            // The jump velocity is added to the current vertical speed and then capped. For
            // example, vy 2 plus jumpVelocity 8 gives 10, which is cut to a jumpMaxSpeed of 9.
            Vector2 v2 = pri.rigidbody2D.velocity;
            v2.y += pri.Get_jumpVelocity();
            if (v2.y > pri.Get_jumpMaxSpeed())
            {
                v2.y = pri.Get_jumpMaxSpeed();
            }
            pri.rigidbody2D.velocity = v2;
            pri.control.Reset();
        }
    }
}
