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
    }

    public override bool LoadTime()
    {
        if(_timeList.Count == 0)
        {
            return false;
        }
        base.LoadTime();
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
