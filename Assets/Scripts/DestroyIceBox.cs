/*
 * Ice variant of the breakable box. The first qualifying contact only marks it checked and adds it
 * to a static list. FixedUpdate then counts _destroyDelay before calling StartDestroy(null), after
 * which the base class counts _destroyTime. With both at 1, the ice breaks about two seconds after
 * being touched. On breaking it raises breakEvent with JG_BREAK.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 冰块：被触碰后延时开始碎裂
/// </summary>
public class DestroyIceBox : DestroyBox
{
    [Tooltip("被触碰到开始碎裂的延迟")]
    [SerializeField] protected float _destroyDelay = 1f;

    [HideInInspector] public bool isChecked;
    [HideInInspector] public float destroyDelayTimer;

    public event EventBase.EventDelegate breakEvent;

    /// <summary>
    /// 可自动销毁的冰块的记录（已被触碰、正在延时的冰块）
    /// </summary>
    private static List<DestroyIceBox> _autoDestroyIceBoxList = new List<DestroyIceBox>();

    public static void ClearAutoDestroyIceBox()
    {
        _autoDestroyIceBoxList.Clear();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // The base FixedUpdate runs first. On the step StartDestroy is called, isStartDestroy is
        // not yet set for that check, so the break countdown starts on the next step.
        if (_timeLog && _timeLog.IsLoad() || !isChecked || isStartDestroy)
            return;

        destroyDelayTimer += Time.deltaTime;
        if (destroyDelayTimer >= _destroyDelay)
        {
            StartDestroy(null);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        // Unlike the base class, a contact never starts breaking directly. It only starts the
        // delay, and only once.
        if (_timeLog && _timeLog.IsLoad() || isChecked || !CanDestroy(collider))
            return;

        isChecked = true;
        _autoDestroyIceBoxList.Add(this);
    }

    protected override void TriggerBoxBreakEvent()
    {
        if (breakEvent != null)
        {
            breakEvent(gameObject, EventBase.EventType.JG_BREAK);
        }
    }
}
