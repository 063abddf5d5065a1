/*
 * Shakes the camera when a Player-tagged collider enters the trigger, skipping players that carry
 * either excluded prisoner component. The Shake override then deactivates the object, so it fires
 * once.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class CameraShakeTrigger : CameraShake
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (other.GetComponent<Prisoner_Guider>() ||
                other.GetComponent<Prisoner_Prologue_In_Water>()) //水中盲人不触发
            {
                return;
            }

            Shake();
        }
    }


    public override void Shake()
    {
        base.Shake();

        gameObject.SetActive(false);
    }
}
