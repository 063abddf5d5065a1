/*
 * Records a TriggerDelayBomb's triggered flag and timer on each save step so the bomb can be
 * rewound. LoadTime pops the newest pair and shows the sprite again while the timer is below the
 * delay. SaveToLoadEvent switches off the trigger and collider during the rewind. LoadToSaveEvent
 * switches them back on only if the bomb's timer has not yet reached its delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerDelayBombTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private TriggerDelayBomb _bomb;

    protected List<bool> _hasTriggerList = new List<bool>();
    protected List<float> _timerList = new List<float>();

    public override void SaveTime()
    {
        base.SaveTime();

        _hasTriggerList.Add(_bomb.hasTrigger);
        _timerList.Add(_bomb.timer);
    }

    // 若成功读取返回true，否则返回false
    public override bool LoadTime()
    {
        // An empty history ends this bomb's rewind. EmptyEvent is raised and false is returned.
        if (_hasTriggerList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        base.LoadTime();
        _bomb.hasTrigger = _hasTriggerList[_hasTriggerList.Count - 1];
        _hasTriggerList.RemoveAt(_hasTriggerList.Count - 1);
        _bomb.timer = _timerList[_timerList.Count - 1];
        // For example, with a delay of 3, a popped timer of 2.5 makes the sprite visible. A timer
        // of 3 or more leaves it as it was.
        if (_bomb.timer < _bomb.Get_delay())
        {
            _bomb.spriteRenderer.enabled = true;
        }
        _timerList.RemoveAt(_timerList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        // Both colliders stay off when the restored timer has reached the delay.
        if (_bomb.timer < _bomb.Get_delay())
        {
            _bomb.trigger2D.enabled = true;
        }
        if (_bomb.timer < _bomb.Get_delay())
        {
            _bomb.collider2D.enabled = true;
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();

        _bomb.trigger2D.enabled = false;
        _bomb.collider2D.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();

    }

}
