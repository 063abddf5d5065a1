/*
 * Base dog state with empty hooks for updates, collisions and triggers, plus the shared eating
 * routine that subclasses call or override.
 */
using UnityEngine;

public class DogState : MonoBehaviour {

    //提供吃玩家的解决方案，提供给状态重载
    protected static Prisoner _PRISONER;//保证敌人身上有且只有一个Prisoner组件，不然无法处理特殊地吃的行为

    public virtual void Init( Dog dog ){}

    public virtual void Exit( Dog dog ){}

    public virtual void OnUpdate( Dog dog ){}

    public virtual void OnFixUpdate( Dog dog ){}

    public virtual void CollisionEnter( Dog dog, Collision2D collision){}

    public virtual void CollisionStay( Dog dog, Collision2D collision){}

    public virtual void CollisionExit( Dog dog, Collision2D collision){}

    public virtual void TriggerEnter( Dog dog, Collider2D collider){}
    
    public virtual void TriggerStay( Dog dog, Collider2D collider){}
    
    public virtual void TriggerExit( Dog dog, Collider2D collider){}

    protected virtual void StartEat(Dog dog, Collider2D collider)
    {
        // Player colliders are resolved through their root's Prisoner, and Corpse colliders
        // through their own Corpse component. Any other tag returns before the target is finished
        // or the state changes.
        if( collider.CompareTag("Player"))
            collider.transform.root.GetComponent<Prisoner>().DieEaten();
        else
            if( collider.CompareTag("Corpse") )
                collider.GetComponent<Corpse>().TemporaryDestruction();
            else
                return;

        // The target is cleared before switching, so the range picks a new one while the dog eats.
        DogChsingRange.instance.FinishTarget(collider);
        dog.SwitchState(DogStateManager.DogStateEnum.EATING);
    }

    public virtual bool StateCanSwitch( Dog dog )
    {
        return true;
    }
}
