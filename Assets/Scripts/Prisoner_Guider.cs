/*
 * Prisoner variant whose spawn hook does nothing, with jumping left as inherited.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Prisoner_Guider : Prisoner
{
    public override void Jump()
    {
        base.Jump();
    }

    public override void PrisonerSpawn()
    {
    }
}
