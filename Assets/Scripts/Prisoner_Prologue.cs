/*
 * Prisoner variant that spawns through the latest log point, passing false.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Prisoner_Prologue : Prisoner
{
    public override void PrisonerSpawn()
    {
        LogPoint.LATEST_LOG_POINT.SpawnPrisoner(false);
    }
}
