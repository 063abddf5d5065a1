/*
 * Starts a countdown when anything touches its trigger and calls Explosion once the elapsed
 * physics time reaches _delay.
 */
using UnityEngine;

/// <summary>
/// 触点反应 - 延迟性爆炸
/// </summary>
public class TriggerDelayBomb : ExplosionZone
{
    // 爆炸
    [Tooltip("触发后的爆炸倒计时")]
    [SerializeField]
    protected float _delay;

    [HideInInspector]
    public bool hasTrigger;
    [HideInInspector]
    public float timer;

    public float Get_delay()
    {
        return _delay;
    }

    protected void FixedUpdate()
    {
        BangFixedUpdate();
    }

    protected void BangFixedUpdate()
    {
        // 触发爆炸
        if (hasTrigger)
        {
            // 触发后倒计时
            if (timer >= _delay)
            {
                // 爆炸
                Explosion();
                hasTrigger = false;
            }
            else
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so with _delay 1 and a
                // 0.02 step the bomb goes off about 50 steps after contact.
                timer += Time.deltaTime;
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collider2D)
    {
        base.OnTriggerEnter2D(collider2D);
        // Set even when no rigidbody was found, so any contact starts the countdown.
        hasTrigger = true;
    }

    protected override void OnTriggerStay2D(Collider2D collider2D)
    {
        base.OnTriggerStay2D(collider2D);
        hasTrigger = true;
    }
}
