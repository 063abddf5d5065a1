/*
 * Breaks a box by switching its sprite to the shadow material and disabling its collider, trigger
 * and polygon component instead of destroying the object. It also plays the JG_BREAK sound through
 * the audio system.
 */
using UnityEngine;

public class DestroyBox_S3 : DestroyBox
{
    [Header("材质配置")] [SerializeField] public Material shadowMaterial;
    [SerializeField] public Material noShadowMaterial;

    protected override void DestroySelf()
    {
        this.isDestroyed = true;
        this.spriteRenderer.material = this.shadowMaterial;
        this.collider2D.enabled = false;
        this.trigger2D.enabled = false;
        this.sfPolygon.enabled = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    protected override void TriggerBoxBreakEvent()
    {
        AudioSystem.GetInstance().Play(this.gameObject, EventBase.EventType.JG_BREAK);
    }
}
