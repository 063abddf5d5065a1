/*
 * Forwards player contact with this trigger to the linked IceSpike, and does nothing while none is
 * assigned.
 */
using UnityEngine;

public class IceSpikeTrigger : MonoBehaviour
{
    [SerializeField]
    IceSpike _iceSpike;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player") && _iceSpike != null)
        {
            _iceSpike.OnTrigger();
        }
    }
}
