/*
 * Adds a shadow test to the interact light, while the three overrides pass straight through to
 * InteractLight. IsInShadow casts rays from the light toward the four corners of a collider's
 * bounds.
 */
using UnityEngine;

/// <summary>
/// 可检测物体是否处于阴影中的交互灯
/// </summary>
public class HidingLight : InteractLight
{

    protected override bool CheckCanInteract(Collider2D collider)
    {
        return base.CheckCanInteract(collider);
    }
    protected override void TriggerOn(Collider2D collider)
    {
        base.TriggerOn(collider);
    }
    protected override void TriggerOff(Collider2D collider)
    {
        base.TriggerOff(collider);
    }

    public bool IsInShadow(Collider2D collider)
    {
        Vector2 center = collider.bounds.center;
        Vector2 extents = collider.bounds.extents;

        // 角落坐标
        Vector2 leftUp = center + new Vector2(-extents.x, extents.y);
        Vector2 rightUp = center + extents;
        Vector2 leftDown = center - extents;
        Vector2 rightDown = center + new Vector2(extents.x, -extents.y);

        // One unobstructed corner counts as lit; for example, center (0,0) with extents (1,2)
        // tests (-1,2), (1,2), (-1,-2) and (1,-2).
        if (RayTrigger(collider, leftUp) || RayTrigger(collider, rightUp) || RayTrigger(collider, leftDown) || RayTrigger(collider, rightDown))
        {
            // 游戏物体被光照到
            return false;
        }

        // 游戏物体被挡住了
        return true;

    }
}
