/*
 * Shreds whatever enters its trigger. A player-tagged collider kills the prisoner at its root and
 * spawns splatter, and a corpse-tagged one is temporarily destroyed.
 */
using UnityEngine;

public class Grinder : MonoBehaviour
{
    [Tooltip("囚徒被绞碎的效果")]
    [SerializeField]
    private BoxPiece _prisonerChip;
    [Tooltip("尸体被绞碎的效果")]
    [SerializeField]
    private BoxPiece _corpseChip;

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.gameObject.tag)
        {
            case "Player":
                if (_prisonerChip)
                {
                    // Chip effects are optional; an unassigned one is skipped, and an assigned one
                    // spawns at the entering collider's position.
                    BoxPiece.CreateBoxPiece(_prisonerChip, other.transform.position);
                }
                Debug.Log("Die! ");
                var prisoner = other.transform.root.GetComponent<Prisoner>();
                prisoner.DieBeyondBorder();
                prisoner.Get_meshSplatterManager().Spawn(prisoner.transform.position);
                break;
            case "Corpse":
                if (_corpseChip)
                {
                    BoxPiece.CreateBoxPiece(_corpseChip, other.transform.position);
                }                
                other.GetComponent<Corpse>().TemporaryDestruction();
                break;
        }
        // Plays for every entering collider, whatever its tag, including ones that match neither
        // case.
        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.GRINDER_MUS);
    }
}
