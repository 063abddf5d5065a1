/*
 * Holds a beam's type, burning or freezing, and how long a corpse stays frozen; it has no
 * behaviour of its own.
 */
using UnityEngine;

/// <summary>
/// 光束信息，挂在光束发射器上
/// </summary>
public class BeamInformation : MonoBehaviour
{
    public enum BeamType
    {
        FIRE_BEAM,  //灼烧
        FROZEN_BEAM //冰冻
    }

    public BeamType beamType;

    [Tooltip("尸体被冰冻的时间")]
    public float frozenTime = 3f;
}
