/*
 * Lets only a corpse in the FIRE_RUN state break the box, and that collider must still pass the
 * base box's own check.
 */
using UnityEngine;

/// <summary>
/// 可点燃的尸体引燃的箱子
/// </summary>
public class InflammableBox : DestroyIceBox
{
    protected override bool CanDestroy(Collider2D collider)
    {
        var corpse = collider.GetComponent<Corpse>();
        if (corpse && corpse.Get_corpsesState() == Corpse.CorpseState.FIRE_RUN)
        {
            return base.CanDestroy(collider);
        }

        return false;
    }
}
