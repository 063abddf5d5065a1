/*
 * Gear whose collision with a Player-tagged collider kills the Prisoner found on that collider's
 * root.
 */
using UnityEngine;

public class Chainsaw : Gear
{
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            Prisoner player = col.transform.root.GetComponent<Prisoner>();

            player.DieWithWeapon();
        }
    }
}
