/*
 * Burns a prisoner when any collider under its root enters the trigger; other colliders are
 * ignored.
 */
using UnityEngine;

/// <summary>
/// 火焰区域 - 仅对Prisoner生效
/// </summary>
public class FireZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        var prisoner = collider2D.transform.root.GetComponent<Prisoner>();
        if (prisoner)
        {
            prisoner.DieFire();
        }
    }
}
