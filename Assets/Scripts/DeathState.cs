/*
 * Holds the prisoner while dead. Reset hides the character and resets its data, each Die method
 * returns null so no further corpse is made, and Spawn brings a new prisoner into view.
 */
using UnityEngine;

public class DeathState : PrisonerState
{
    public override void Reset(Prisoner pri)
    {
        base.Reset(pri);
        pri.HidePrisoner();//隐藏角色
        ResetPrisonerInformation(pri);
    }

    protected override void DebugInfo()
    {
        base.DebugInfo();
        Debug.Log("Death State" + Time.frameCount);
    }

    public override void Init(Prisoner pri)
    {
        base.Init(pri);
    }

    public override void OnFixedUpdate(Prisoner pri)
    {
        base.OnFixedUpdate(pri);
    }

    /// <summary>
    /// A death while already dead is ignored and yields no Corpse.
    /// </summary>
    public override Corpse DieWithWeapon(Prisoner pri)
    {
        return null;
    }

    public override Corpse DieFrozen(Prisoner pri)
    {
        return null;
    }

    public override Corpse DieScalde(Prisoner pri)
    {
        return null;
    }

    public override Corpse DieFallen(Prisoner pri)
    {
        return null;
    }

    public override Corpse DieDrown(Prisoner pri)
    {
        return null;
    }

    public override Corpse DieBeyondBorder(Prisoner pri)
    {
        return null;
    }

    public override void Spawn(Prisoner pri)
    {
        base.Spawn(pri);
        pri.ShowNewPrisoner();
    }
}
