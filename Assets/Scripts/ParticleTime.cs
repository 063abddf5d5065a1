/*
 * Rewinds a ParticleSystem by its playback time. Each SaveTime pushes time and each LoadTime pops
 * the newest value and applies it. The system is paused while rewinding and played again on the
 * first save afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleTime : BaseTimeLog
{
    protected List<float> _timeList = new List<float>();

    protected ParticleSystem _particleSystem;


    protected override void InitTimeLeap()
    {
        base.InitTimeLeap();
        _particleSystem = GetComponent<ParticleSystem>();
    }
    public override void SaveTime()
    {
        base.SaveTime();
        _timeList.Add(_particleSystem.time);
    }

    public override bool LoadTime()
    {
        if(_timeList.Count == 0)
        {
            // Empty history returns false before base runs, so the system is not paused.
            return false;
        }
        base.LoadTime();
        _particleSystem.time = _timeList[_timeList.Count - 1];
        _timeList.RemoveAt(_timeList.Count - 1);
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _particleSystem.Play();
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();

        _particleSystem.Pause();
    }
}
