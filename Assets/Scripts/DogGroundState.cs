/*
 * Grounded chasing state: it inherits the ground checks and steering, and adds the jump.
 */
using UnityEngine;

public class DogGroundState : DogChasingState
{
    public override void Init( Dog dog )
    {
        base.Init(dog);
    }

    public override void Exit( Dog dog )
    {
        base.Exit(dog);
    }

    public override void OnUpdate( Dog dog )
    {
        base.OnUpdate(dog);
    }

    public override void OnFixUpdate( Dog dog )
    {
        base.OnFixUpdate(dog);
    }

    public override void CollisionEnter( Dog dog, Collision2D collision)
    {
        base.CollisionEnter( dog, collision );
    }

    public override void CollisionStay( Dog dog, Collision2D collision)
    {
        base.CollisionStay( dog, collision );
    }

    public override void CollisionExit( Dog dog, Collision2D collision)
    {
        base.CollisionExit( dog, collision );
    }

    public override void TriggerEnter( Dog dog, Collider2D collider)
    {
        base.TriggerEnter( dog, collider );
    }

    public override void TriggerStay( Dog dog, Collider2D collider)
    {
        base.TriggerStay( dog, collider );
    }

    public override void TriggerExit( Dog dog, Collider2D collider)
    {
        base.TriggerExit( dog, collider );
    }

    public override bool StateCanSwitch( Dog dog )
    {
        // Never blocks a switch.
        return true;
    }

    protected override void Jump( Dog dog )
    {
        // Move calls this whenever the target is above the dog's top edge. Only y is replaced with
        // the jump speed, and the switch to CHASING_AIR means the air state, whose Jump does
        // nothing, runs the following steps until the rays hit ground again.
        Vector2 realVelocity = dog.rigidbody2D.velocity;//确保不修改x坐标，影响追逐
        realVelocity.y = dog.Get_jumpSpeed();
        dog.rigidbody2D.velocity = realVelocity;

        dog.SwitchState(DogStateManager.DogStateEnum.CHASING_AIR);
    }
}
