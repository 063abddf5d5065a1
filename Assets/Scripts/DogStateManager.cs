/*
 * Per-dog state machine that forwards update, collision and trigger calls to the current DogState
 * and changes states through SwitchState. Every call is ignored while the state is NONE, which is
 * the field's default until Init switches to IDLE. The four state objects are static, so all
 * managers share the same instances and any fields they hold.
 */
using UnityEngine;

public class DogStateManager : MonoBehaviour {

    public enum DogStateEnum
    {
        NONE = 0,         //狗状态管理器无状态时（未初始化，生成时）

        IDLE = 1,         //待机
        EATING = 2,       //啃食
        CHASING_GROUND = 3,//地面搜寻状态下，冲刺状态
        CHASING_AIR = 4       //空中搜索状态

    }

    private DogStateEnum _dogStateEnum;

    //====================================
    //状态
    private static DogIdleState IDLE_STATE = new DogIdleState();
    private static DogEatingState EATING_STATE = new DogEatingState();
    private static DogGroundState GROUND_STATE = new DogGroundState();
    private static DogAirState AIR_STATE = new DogAirState();
    //当前状态
    private DogState _currState;
    //----------------------
    
    public void Init( Dog dog )
    {
        InitState(dog);
    }

    //采用静态成员，方便其它外部拥有该状态的对象到达该状态
    private void InitState(Dog dog)
    {
        SwitchState(dog,DogStateEnum.IDLE);
    }

    public void OnUpdate( Dog dog )
    {
        // This guard stops a null _currState from being used before Init.
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.OnUpdate(dog);
    }

    public void OnFixUpdate( Dog dog )
    {
        if(DogStateEnum.NONE == _dogStateEnum ) return;

        _currState.OnFixUpdate(dog);
    }

    public void CollisionEnter( Dog dog, Collision2D collision)
    {
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.CollisionEnter( dog, collision );
    }

    public void CollisionStay( Dog dog, Collision2D collision)
    {
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.CollisionStay( dog, collision );
    }

    public void CollisionExit( Dog dog, Collision2D collision)
    {
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.CollisionExit( dog, collision );
    }

    public void TriggerEnter( Dog dog, Collider2D collider)
    {
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.TriggerEnter( dog, collider );
    }

    public void TriggerStay( Dog dog, Collider2D collider)
    {
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.TriggerStay( dog, collider );
    }
    public void TriggerExit( Dog dog, Collider2D collider)
    {
        if(DogStateEnum.NONE == _dogStateEnum) return;

        _currState.TriggerExit( dog, collider );
    }

    //切换状态函数
    public void SwitchState( Dog dog, DogStateEnum dogState)
    {
        // A request for the current state is dropped before any veto or Exit, so repeated per-step
        // requests such as those from CheckGround do nothing.
        if( _dogStateEnum == dogState ) return;//赋值相同，无切换必要
        if( DogStateEnum.NONE != _dogStateEnum )//第一次赋值，无法判断是否可以Exit
        {
            // The current state may veto the switch. Example: while EATING's timer is at 1 of a
            // 2-second eat time, a switch to IDLE is refused and must be requested again later.
            if( !_currState.StateCanSwitch(dog) ) return;//VFX，SFX，动画状态沿用问题，目前权宜之计
            _currState.Exit(dog);
        }
        //调试状态
        Debug.Log( _dogStateEnum + " switch to " + dogState + " in " + Time.frameCount );
        //------------------------

        _dogStateEnum = dogState;

        // The old state's Exit has already run before the new state is assigned, and the new
        // state's Init runs only after that.
        switch( _dogStateEnum )
        {
            case DogStateEnum.IDLE:             _currState = IDLE_STATE; break;
            case DogStateEnum.EATING:           _currState = EATING_STATE; break;
            case DogStateEnum.CHASING_GROUND:   _currState = GROUND_STATE; break;
            case DogStateEnum.CHASING_AIR:      _currState = AIR_STATE; break;
        }

        _currState.Init(dog); 
    }

    public DogStateEnum GetState(){ return _dogStateEnum; }
}
