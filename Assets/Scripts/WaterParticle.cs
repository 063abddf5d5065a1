/*
 * Calls Damp on the Prisoner of each Player-tagged object that a particle hits.
 */
using UnityEngine;

public class WaterParticle : MonoBehaviour
{
    private void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Prisoner>().Damp();
        }
    }
}
