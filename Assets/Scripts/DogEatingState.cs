/*
 * Eating state that pins the dog in place for Get_eatTime seconds, refuses any state change until
 * then, and then returns to IDLE.
 */
using UnityEngine;

public class DogEatingState : DogState
{
    private float _timer;//用作过渡其他状态的时间计数，实际可使用动画

    private float _mass;//旧质量值，由于添加啃噬约束，故作停止对冲量计算的方式

    public override void Init( Dog dog )
    {
        base.Init(dog);
        //停止水平方向位置，横向方向旋转的计算
        //深度需要计算，由于下方情景的可能，会把狗埋入土中，唯防穿模
        dog.rigidbody2D.constraints = ( RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation );
        // This instance is shared through DogStateManager's static fields, so _mass and _timer
        // hold the values of whichever dog entered last.
        _mass = dog.rigidbody2D.mass;
        dog.rigidbody2D.mass = 999f;
        _timer = 0f;
    }

    public override void Exit( Dog dog )
    {
        base.Exit(dog);
        //恢复约束，质量
        dog.rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        dog.rigidbody2D.mass = _mass;
    }

    public override void OnUpdate( Dog dog )
    {
        base.OnUpdate(dog);
    }

    public override void OnFixUpdate( Dog dog )
    {
        base.OnFixUpdate(dog);
        //暂时用过度时间，用作其他状态
        if(_timer >= dog.Get_eatTime())
            dog.SwitchState(DogStateManager.DogStateEnum.IDLE);

        _timer += Time.deltaTime;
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
        //暂时采用计时结束后，可更改状态
        if( _timer >= dog.Get_eatTime() )
            return true;

        return false;
    }

    //空实现，确保啃食行为不叠加
    protected override void StartEat(Dog dog, Collider2D collider){}
}
