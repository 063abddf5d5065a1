/*
 * Level item attached to a Ghost; its overrides only forward to the base class, except hidden-item
 * discovery, which goes ahead only while the ghost's sun state is OUT_SUN and its sprite alpha is
 * 0.5 or more.
 */
using UnityEngine;

/// <summary>
/// 在关卡中会用到的Ghost的组件
/// </summary>
[RequireComponent(typeof(Ghost))]
public class GhostInLevel : ItemInLevel
{
    [Header("Ghost")]
    [SerializeField]
    protected Ghost _ghost;

    protected override void OnTriggerEnter2D(Collider2D collider2D)
    {
        base.OnTriggerEnter2D(collider2D);
    }

    protected override void OnTriggerStay2D(Collider2D collider2D)
    {
        base.OnTriggerStay2D(collider2D);
    }

    public override void ShowItem()
    {
        base.ShowItem();
    }

    public override void HideItem()
    {
        base.HideItem();
    }

    protected override void SwitchState(ItemState itemState)
    {
        base.SwitchState(itemState);
    }

    protected override void FindHiddenItem()
    {
        if (this._ghost.sunState == SunCreature.SunState.OUT_SUN)
        {
            if (this._spriteRenderer.color.a >= 0.5f)
            {
                base.FindHiddenItem();
            }
        }
    }
}
