/*
 * Turns beam hits into deaths. The launcher's BeamInformation selects a scald death for fire beams
 * and a frozen death for frozen beams, and other beam types do nothing.
 */
using UnityEngine;

public class PrisonerRayListener : MonoBehaviour
{
    private Prisoner _pri;

    void Awake()
    {
        _pri = GetComponent<Prisoner>();
    }

    public void ArcReactorHit (ArcReactorHitInfo2D hit)
    {
	    BeamInformation bi = hit.launcher.GetComponent<BeamInformation>();
        switch (bi.beamType)
	    {
            case BeamInformation.BeamType.FIRE_BEAM:
                _pri.DieScalde();
	            break;
            case BeamInformation.BeamType.FROZEN_BEAM:
                _pri.DieFrozen();
                break;
	    }
	}
}
