/*
 * Rewinds a fluorescent lamp. Each save pushes the light's visibility, the sense flag, the on/off
 * state, the blink timer and the broken flag. Each load pops them and brings the lamp sprite in
 * line with the restored light. The collider is disabled during load mode and re-enabled when
 * saving resumes, and EmptyEvent turns the lamp on after the base handling.
 */
using System.Collections.Generic;
using UnityEngine;


public class FluorescentTimeLog : BaseTimeLog
{
    [Header("组件配置")]
    [SerializeField] private Fluorescent _fluorescent;


    private List<bool> _lightOnList = new List<bool>();
    private List<bool> _senseOnList = new List<bool>();
    private List<Fluorescent.LampOnOffState> _lampOnOffStatesList = new List<Fluorescent.LampOnOffState>();
    private List<float> _blinkTimerList = new List<float>();
    private List<bool> _hasBrokenList = new List<bool>();

    public override void SaveTime()
    {
        base.SaveTime();

        _lightOnList.Add(_fluorescent.sfLight.gameObject.activeInHierarchy);
        _senseOnList.Add(_fluorescent.senseOn);
        _lampOnOffStatesList.Add(_fluorescent.lampOnOffState);
        _blinkTimerList.Add(_fluorescent.blinkTimer);
        _hasBrokenList.Add(_fluorescent.hasBroken);
        // TurnOn runs when the 45th snapshot is stored. It runs again only if rewinds bring the
        // count below 45 and later saves raise it back to 45.
        if (_lightOnList.Count == 45)
        {
            _fluorescent.TurnOn();
        }
    }

    public override bool LoadTime()
    {
        // Reports false without calling EmptyEvent.
        if (_lightOnList.Count == 0)
        {
            return false;
        }

        base.LoadTime();

        _fluorescent.sfLight.gameObject.SetActive(_lightOnList[_lightOnList.Count - 1]);
        _lightOnList.RemoveAt(_lightOnList.Count - 1);

        _fluorescent.senseOn = _senseOnList[_senseOnList.Count - 1];
        _senseOnList.RemoveAt(_senseOnList.Count - 1);

        _fluorescent.lampOnOffState = _lampOnOffStatesList[_lampOnOffStatesList.Count - 1];
        _lampOnOffStatesList.RemoveAt(_lampOnOffStatesList.Count - 1);

        _fluorescent.blinkTimer = _blinkTimerList[_blinkTimerList.Count - 1];
        _blinkTimerList.RemoveAt(_blinkTimerList.Count - 1);

        _fluorescent.hasBroken = _hasBrokenList[_hasBrokenList.Count - 1];
        _hasBrokenList.RemoveAt(_hasBrokenList.Count - 1);

        // The sprite changes only when it doesn't already match: the on sprite while the light
        // object is active, the off sprite otherwise.
        if (_fluorescent.sfLight.gameObject.activeInHierarchy &&
            _fluorescent.spriteRenderer.sprite != _fluorescent.Get_onSprite())
        {
            _fluorescent.spriteRenderer.sprite = _fluorescent.Get_onSprite();
        }
        else if (!_fluorescent.sfLight.gameObject.activeInHierarchy &&
                 _fluorescent.spriteRenderer.sprite != _fluorescent.Get_offSprite())
        {
            _fluorescent.spriteRenderer.sprite = _fluorescent.Get_offSprite();
        }

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        _fluorescent.collider2D.enabled = true;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _fluorescent.collider2D.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
        _fluorescent.TurnOn();
    }
}
