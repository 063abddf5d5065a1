/*
 * In-water prologue prisoner whose spawn hook does nothing, with jumping left as inherited.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Prisoner_Prologue_In_Water : Prisoner
{
    public override void Jump()
    {
        base.Jump();
    }

    public override void PrisonerSpawn()
    {
    }
}
