/*
 * Shared chasing behaviour for the ground and air states. On each physics step it casts rays to
 * choose between the two chasing states, then sets horizontal velocity toward DogChsingRange's
 * current target and asks for a jump when the target is higher. Touching a Player or Corpse
 * collider starts eating through DogState.StartEat.
 */
using UnityEngine;

public class DogChasingState : DogState
{
    public override void Init(Dog dog)
    {
        base.Init(dog);
    }

    public override void Exit(Dog dog)
    {
        base.Exit(dog);
    }

    public override void OnUpdate(Dog dog)
    {
        base.OnUpdate(dog);
    }

    public override void OnFixUpdate(Dog dog)
    {
        base.OnFixUpdate(dog);
        // Ground is checked before moving, but Jump still dispatches on this state object, so a
        // switch made by CheckGround affects jumping from the next step.
        CheckGround(dog);
        Move(dog);
    }

    public override void CollisionEnter( Dog dog, Collision2D collision)
    {
        base.CollisionEnter( dog, collision );

        if( collision.collider.CompareTag("Player") || collision.collider.CompareTag("Corpse"))
            StartEat(dog,collision.collider);
    }

    public override void CollisionStay( Dog dog, Collision2D collision)
    {
        base.CollisionStay( dog, collision );
        //以防碰撞已经在接触途中
        if( collision.collider.CompareTag("Player") || collision.collider.CompareTag("Corpse"))
            StartEat(dog,collision.collider);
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
        return true;
    }

    //==============================

    protected void CheckGround( Dog dog )
    {
        bool isOnGround = false;

        Vector2 ext = dog.Get_collider2D().bounds.extents;
        LayerMask lm = dog.Get_whatIsGround();
        Vector2 basePoint = dog.transform.position;

        // Three rays start at the bottom of the extents, measured from the transform position.
        // Example: position (0,0) and extents (0.5,0.3) cast 0.1 units down from (-0.5,-0.3),
        // (0,-0.3) and (0.5,-0.3); a hit from any one counts as grounded.
        Vector2 center = new Vector2( basePoint.x, basePoint.y - ext.y );
        Vector2 left = new Vector2( center.x - ext.x, center.y );
        Vector2 right = new Vector2( center.x + ext.x, center.y ); 

        isOnGround |= Physics2D.Raycast( left, Vector2.down, 0.1f, lm );
        isOnGround |= Physics2D.Raycast( center, Vector2.down, 0.1f, lm );
        isOnGround |= Physics2D.Raycast( right, Vector2.down, 0.1f, lm );

        if(isOnGround)
            dog.SwitchState(DogStateManager.DogStateEnum.CHASING_GROUND);
        else
            dog.SwitchState(DogStateManager.DogStateEnum.CHASING_AIR);
    }

    //奔向猎物
    protected void Move( Dog dog )
    {
        // Needs DogChsingRange.instance with a current target set.
        Vector2 targetPoint = DogChsingRange.instance.Get_currTarget().transform.position;
        Vector2 dogPoint = dog.transform.position;
        Vector2 ext = dog.Get_collider2D().bounds.extents;
        Vector2 realVelocity = dog.rigidbody2D.velocity;//确保不修改y坐标影响重力

        // Targets within one extent of the dog's x get zero speed, which leaves a dead zone as
        // wide as the collider. Example: dog x 2, extent 0.5 and target x 3 gives 3 >= 2.5, so the
        // dog runs right.
        if( targetPoint.x >= dogPoint.x + ext.x ) 
            realVelocity.x = dog.Get_moveSpeed();
        
        else if( targetPoint.x <= dogPoint.x - ext.x ) 
            realVelocity.x = -dog.Get_moveSpeed();
        
        else 
            realVelocity.x = 0f;

        dog.rigidbody2D.velocity = realVelocity;
        CheckFlip(dog);

        //目标高于自身时跳跃
        if( targetPoint.y > dogPoint.y + ext.y ) 
            Jump(dog);
    }

    protected virtual void Jump( Dog dog ){}

    protected void CheckFlip( Dog dog )
    {
        // A negative product means the velocity points against the facing given by scale.x, so the
        // scale is mirrored; zero velocity never flips. Example: scale 1 and velocity -3 give -3,
        // so the scale becomes -1.
        if( (dog.rigidbody2D.velocity.x * dog.transform.localScale.x) >= 0f ) 
            return;

        Vector3 scale = dog.transform.localScale;
        scale.x = -scale.x;
        dog.transform.localScale = scale;
    }
}
