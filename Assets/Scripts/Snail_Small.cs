/*
 * Snail_Big variant whose front sensor turns it only for colliders tagged neither Corpse, Player
 * nor Snail.
 */
using UnityEngine;

public class Snail_Small : Snail_Big 
{
    public override void FrontCollision(Collider2D collider2D)
    {
        // 自身碰撞
        if (collider2D.gameObject == gameObject)
        {
            return;
        }

        // 接触物不是怪物
        if (!collider2D.CompareTag("Corpse") &&
            !collider2D.CompareTag("Player") &&
            !collider2D.CompareTag("Snail"))
        {
            Flip();
        }
    }
}
