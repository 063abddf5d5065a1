/*
 * Puts the giant into its PICHAK state when a Player-tagged collider enters, unless the giant is
 * already triggered.
 */
using UnityEngine;

public class IceGiantAngerTrigger : MonoBehaviour {

    [SerializeField]
    private IceGiant iceGiant;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (iceGiant.isTrigger) {
            return;
        }

        if (collision.CompareTag("Player")) {
            iceGiant.SwitchState(IceGiant.GiantState.PICHAK);
        }
    }
}
