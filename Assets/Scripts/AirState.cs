/*
 * Drives the prisoner's physics while it is airborne, calling the LiveState base first in each
 * step. CheckGrounded lands the prisoner once the grounded box touches a solid it was not already
 * standing on. Land raises the landing event and clears isJumping. CheckFallenDie kills the
 * prisoner on a sharp change in velocity. Move shapes horizontal speed from input, and leaving a
 * body the prisoner stood on pushes that body down in reaction.
 */
using UnityEngine;

public class AirState : LiveState
{
    public override void Init(Prisoner pri)
    {
        base.Init(pri);
    }

    protected override void DebugInfo()
    {
        base.DebugInfo();
        Debug.Log("Air State" + Time.frameCount);
    }

    public override void CollisionExit2D(Prisoner pri, Collision2D other)
    {
        base.CollisionExit2D(pri, other);
        // Only bodies recorded in StandOnObject get the push-off reaction. The force is jumpForce
        // scaled by the mass ratio: with jumpForce 300, body mass 2 and prisoner mass 1, the body
        // gets (0, -600), applied 0.32 below the prisoner's position.
        if (pri.StandOnObject.Contains(other.gameObject))
        {
            Rigidbody2D rigid = other.gameObject.GetComponent<Rigidbody2D>();
            if (rigid)
            {
                Vector2 v = pri.transform.position;
                v.y -= 0.32f;
                rigid.AddForceAtPosition(
                    new Vector2(0, -pri.Get_jumpForce()*rigid.mass/pri.rigidbody2D.mass), v);
            }
        }
    }

    protected override void CheckGrounded(Prisoner pri)
    {
        base.CheckGrounded(pri);
        Collider2D[] coliders =
       Physics2D.OverlapBoxAll(pri._groundedPoint, pri._groundedSize, 0.0f, pri.Get_WhatIsGrounded());
        // Only the first overlapping collider that is neither the prisoner itself nor already in
        // StandOnObject triggers Land, and the break stops after it. So a landing needs a newly
        // touched object.
        for (int i = 0; i < coliders.Length; i++)
        {
            if (coliders[i].gameObject != pri.gameObject &&
                coliders[i] != pri.collider2D &&
                !pri.StandOnObject.Contains(coliders[i].gameObject))
            {
                pri.StandOnObject.Add(coliders[i].gameObject);
                Land(pri);
                break;
            }
        }
    }

    protected override bool CheckFallenDie(Prisoner pri)
    {
        base.CheckFallenDie(pri);
        // Only the axis with the larger velocity change since PreVelocity is tested. For example,
        // PreVelocity (1, -12) and current velocity (1, 0) give dx 0 and dy 12, so Y is checked,
        // and with dieVelocity 10 the prisoner dies.
        if (Mathf.Abs(pri.PreVelocity.x - pri.rigidbody2D.velocity.x) > Mathf.Abs(pri.PreVelocity.y - pri.rigidbody2D.velocity.y))
        {
            if (Mathf.Abs(pri.PreVelocity.x - pri.rigidbody2D.velocity.x) >= pri.Get_dieVelocity())
            {
                Debug.Log("Air-CheckFallenDie: Die for acceleration X");
                DieFallen(pri);
                return true;
            }
        }
        else
        {
            if (Mathf.Abs(pri.PreVelocity.y - pri.rigidbody2D.velocity.y) >= pri.Get_dieVelocity())
            {
                Debug.Log("Air-CheckFallenDie: Die for acceleration Y");
                DieFallen(pri);
                return true;
            }
        }
        return false;
    }

    protected override void Land(Prisoner pri)
    {
        base.Land(pri);
        pri.LandEvent();
        pri.isJumping = false;
    }

    protected override bool CheckWall(Prisoner pri)
    {
        bool b = base.CheckWall(pri);
        return b;
    }

    public override void Move(Prisoner pri, float move)
    {
        base.Move(pri, move);
        if (pri.Get_isInWater() && move != 0)
        {
            pri.SwimEvent();
        }

        Vector2 velocity = pri.rigidbody2D.velocity;
        float xV = velocity.x;
        // In the air, releasing input outside a wind zone stops horizontal motion at once. Inside
        // a wind zone the velocity is left to the wind.
        if (move == 0) // 如果操作量为0
        {
            if (!pri.Get_isInWindZone())
                pri.rigidbody2D.velocity = new Vector2(0, velocity.y);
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

    public override void Reset(Prisoner pri)
    {
        base.Reset(pri);
        pri.frictionManager.SetFriction(PrisonerFrictionManager.FrictionState.AIR);
    }
}
