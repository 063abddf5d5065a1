/*
 * A trigger at the map edge. Player-tagged colliders make the Prisoner on their root die through
 * DieBeyondBorder. Corpse-tagged colliders call TemporaryDestruction on their own Corpse. Other
 * tags are ignored.
 */
using UnityEngine;

public class MapBorder : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        switch(other.gameObject.tag)
        {
            case "Player":
                other.transform.root.GetComponent<Prisoner>().DieBeyondBorder();
                break;
            case "Corpse":
                other.GetComponent<Corpse>().TemporaryDestruction();
                break;
        }
    }
}
