/*
 * Prisoner variant that leaves the AudioListener in place and skips new identity, skin and
 * showing.
 */
using Com.LuisPedroFonseca.ProCamera2D;

public class Prisoner_Second : Prisoner {
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    protected override void InitAudioListener()
    {
    }

    public override void ShowNewPrisoner()
    {
    }
}
