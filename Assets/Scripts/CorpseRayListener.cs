/*
 * Passes beam hits to the Corpse on the same object; a FROZEN_BEAM freezes it for that beam's
 * frozenTime, and other beam types are ignored.
 */
using UnityEngine;

public class CorpseRayListener : MonoBehaviour
{
    private Corpse _corpse;

    private void Awake()
    {
        _corpse = GetComponent<Corpse>();
    }


    public void ArcReactorHit(ArcReactorHitInfo2D hit)
    {
        BeamInformation beam = hit.launcher.GetComponent<BeamInformation>();

        switch (beam.beamType)
        {
            case BeamInformation.BeamType.FROZEN_BEAM:
                _corpse.FreezeCorpse(beam.frozenTime);
                break;
            default:
                break;
        }
    }
}
