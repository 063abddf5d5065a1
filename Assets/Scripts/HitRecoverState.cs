/*
 * Freezes player control after a hit. Move and Jump do nothing, and OnUpdate adds up frame time
 * until hitRecoverTime has passed, then switches to the AIR state.
 */
using UnityEngine;

public class HitRecoverState : PrisonerState
{
    private float _timer;

    public override void Init(Prisoner pri)
    {
        base.Init(pri);
        // The timer is cleared on Init so each recovery counts from zero; 0.5 s of a 2 s recover
        // time logs 25%.
        _timer = 0.0f;
    }

    protected override void DebugInfo()
    {
        base.DebugInfo();
        Debug.Log("Hit Recover State" + Time.frameCount);
    }

    public override void Move(Prisoner pri, float move)
    {
    }

    public override void Jump(Prisoner pri)
    {
    }

    public override void OnUpdate(Prisoner pri)
    {
        base.OnUpdate(pri);

        _timer += Time.deltaTime;
        Debug.Log("hit recover: " + _timer*100f/pri.Get_hitRecoverTime() + "%");
        if (_timer >= pri.Get_hitRecoverTime())
        {
            SwitchNewState(pri, StateManager.PrisonerStateEnum.AIR);
        }
    }
}
