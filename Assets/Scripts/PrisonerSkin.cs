/*
 * Makes a dropped head ornament vanish after _hideDelay seconds, and rewinds along with the time
 * log. Each SaveTime pushes the timer and the collider state, but pushes the base transform record
 * only while the timer is under _hideDelay. LoadTime pops both lists and calls the base load under
 * the same test, so base saves and loads stay paired.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class PrisonerSkin : TransformTimeLog
{
    private SpriteRenderer _spriteRenderer;

    private float _timer;
    /// <summary>
    /// 饰品消失时间
    /// </summary>
    [Header("饰品配置"), SerializeField]
    private float _hideDelay = 3.0f;

    List<float> _timerList = new List<float>();
    List<bool> _colliderEnableList = new List<bool>();

    protected override void InitTimeLeap()
    {
        base.InitTimeLeap();
    }

    public override void SaveTime()
    {
        if (_isLoad)
        {
            _isLoad = false;
            LoadToSaveEvent();
        }

        _colliderEnableList.Add(_collider2D.enabled);
        _timerList.Add(_timer);
        if (_timer < _hideDelay)
        {
            base.SaveTime();
        }
    }

    public override bool LoadTime()
    {
        if (_timerList.Count == 0)
        {
            EmptyEvent();
            // Returning false tells the caller there is nothing left to rewind.
            return false;
        }

        if (!_isLoad)
        {
            _isLoad = true;
            SaveToLoadEvent();
        }

        _collider2D.enabled = _colliderEnableList[_colliderEnableList.Count - 1];
        _colliderEnableList.RemoveAt(_colliderEnableList.Count - 1);
        _timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        // The sprite is turned back on when rewinding to a time before it was hidden.
        if (_timer < _hideDelay)
        {
            if (!_spriteRenderer.enabled)
            {
                _spriteRenderer.enabled = true;
            }
            base.LoadTime();
        }
        return true;
    }

    protected override void InitComponent()
    {
        base.InitComponent();
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void FixedUpdate()
    {
        // The hide timer does not advance while rewinding.
        if (_isLoad)
        {
            return;
        }

        if (_timer >= _hideDelay)
        {
            HideSkin();
        }
        else
        {
            _timer += Time.deltaTime;
        }
    }

    private void HideSkin()
    {
        _spriteRenderer.enabled = false;
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
        _collider2D.enabled = false;
    }
}
