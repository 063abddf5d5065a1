/*
 * Rewinds a DestroyBox through its destruction. Each SaveTime pushes the start and destroyed
 * flags, sprite, sprite position and destroy timer. Each LoadTime pops them and hides or shows the
 * sprite object and its colliders to match. The animator is stopped while rewinding. On the first
 * save afterwards, the held timer decides whether DestroyBox resumes part way or from its start,
 * or whether the box stays idle or gone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消亡箱子的时间管理
/// </summary>
public class DestroyBoxTimeLog : BoxTimeLog
{
    //记录列表
    //物体是否开始销毁
    protected List<bool> _isStartDestroyList = new List<bool>();
    //物体是否销毁
    protected List<bool> _isDestroyList = new List<bool>();
    //贴图切换
    protected List<Sprite> _spriteList = new List<Sprite>();
    //物体位置
    protected List<Vector3> _spritePositionList = new List<Vector3>();
    //物体销毁时间
    protected List<float> _destroyTimerList = new List<float>();


    //临时变量
    protected float _tempDestroyTimer;
    protected Sprite _originSprite;
    /// <summary>
    /// Start flag from the latest save or load; LoadTime compares against it to find the entry
    /// where destruction began.
    /// </summary>
    protected bool _preIsStartDestroy;

    [SerializeField]
    protected BoxEffect boxEffect;

    /// <summary>
    /// 消亡箱子脚本
    /// </summary>
    protected DestroyBox _destroyBox
    {
        // Casts the Box found by BoxTimeLog; this throws InvalidCastException if that Box is not a
        // DestroyBox.
        get { return (DestroyBox)_box; }
    }

    public override void SaveTime()
    {
        base.SaveTime();
        bool isStart = _destroyBox.isStartDestroy;
        _isStartDestroyList.Add(isStart);
        _preIsStartDestroy = isStart;

        _isDestroyList.Add(_destroyBox.isDestroyed);

        Sprite sp = _destroyBox.spriteRenderer.sprite;
        // Once destroyed, the previous saved sprite is repeated instead of the current one, so the
        // destroyed span rewinds showing the last sprite seen before destruction. This reads the
        // previous entry, so the box must not already be destroyed at the first save.
        if(_destroyBox.isDestroyed && sp.name !=  _spriteList[_spriteList.Count - 1].name)
        {
            sp = _spriteList[_spriteList.Count - 1];
        }
        _spriteList.Add(sp);

        _spritePositionList.Add(_destroyBox.spriteRenderer.transform.position);

        _destroyTimerList.Add(_destroyBox.destroyTimer);
    }

    public override bool LoadTime()
    {
        if(_isStartDestroyList.Count == 0)
        {
            EmptyEvent();
            return false;
        }
        base.LoadTime();

        //先恢复下面的属性
        _destroyBox.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);

        _destroyBox.spriteRenderer.transform.position = _spritePositionList[_spritePositionList.Count - 1];
        _spritePositionList.RemoveAt(_spritePositionList.Count - 1);

        _destroyBox.isDestroyed = _isDestroyList[_isDestroyList.Count - 1];
        _isDestroyList.RemoveAt(_isDestroyList.Count - 1);
        // The activeInHierarchy checks mean the colliders are toggled only when visibility
        // actually flips.
        if(_destroyBox.isDestroyed)
        {
            if(_destroyBox.spriteRenderer.gameObject.activeInHierarchy)
            {
                _destroyBox.spriteRenderer.gameObject.SetActive(false);
                _destroyBox.collider2D.enabled = false;
                _destroyBox.trigger2D.enabled = false;
                _destroyBox.sfPolygon.enabled = false;
            }
        }else
        {
            if (!_destroyBox.spriteRenderer.gameObject.activeInHierarchy)
            {
                _destroyBox.spriteRenderer.gameObject.SetActive(true);
                _destroyBox.collider2D.enabled = true;
                _destroyBox.trigger2D.enabled = true;
                _destroyBox.sfPolygon.enabled = true;
            }
        }

        _destroyBox.isStartDestroy = _isStartDestroyList[_isStartDestroyList.Count - 1];
        _isStartDestroyList.RemoveAt(_isStartDestroyList.Count - 1);
        if(_destroyBox.isStartDestroy != _preIsStartDestroy)
        {
            //播放粒子特效
            if(boxEffect != null)
            {
                boxEffect.PlayEffect();
            }
        }
        _preIsStartDestroy = _destroyBox.isStartDestroy;

        // Held until LoadToSaveEvent, since the animator is off while rewinding.
        _tempDestroyTimer = _destroyTimerList[_destroyTimerList.Count - 1];
        _destroyTimerList.RemoveAt(_destroyTimerList.Count - 1);

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();

        _destroyBox.spriteRenderer.sprite = _originSprite;
        _destroyBox.animator.enabled = true;
        //解决问题：进入时间回溯时设置了animator.ResetTrigger("StartDestroy");
        //回到储存状态时播放动画时会失效
        _destroyBox.animator.ResetTrigger("StartDestroy");
        _destroyBox.animator.Play("Idle");
        _destroyBox.destroyTimer = _tempDestroyTimer;
        if (!_destroyBox.isDestroyed)
        {
            // The timer picks the resume point: it is clamped to the destroy time and divided by
            // it. For example, a timer of 0.5 with a destroy time of 2 plays DestroyBox from 0.25.
            // A zero timer falls back to the start flag.
            if (_destroyBox.destroyTimer > 0)
            {
                if (_destroyBox.destroyTimer > _destroyBox.Get_destroyTime())
                {
                    _destroyBox.destroyTimer = _destroyBox.Get_destroyTime();
                }

                _destroyBox.animator.Play("DestroyBox", 0, _destroyBox.destroyTimer / _destroyBox.Get_destroyTime());
            }
            else if (_destroyBox.isStartDestroy)
            {
                _destroyBox.animator.Play("DestroyBox");
            }
            else
            {
                _destroyBox.animator.Play("Idle");
            }
        }
        else
        {
            _destroyBox.spriteRenderer.gameObject.SetActive(false);
            _destroyBox.collider2D.enabled = false;
            _destroyBox.trigger2D.enabled = false;
            _destroyBox.sfPolygon.enabled = false;
            _destroyBox.animator.Play("DestroyBox", 0, 10);
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        // Shows the newest saved sprite as rewinding begins; LoadTime's empty check guarantees an
        // entry before base.LoadTime triggers this.
        _destroyBox.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        // Only a running animator is reset, so entering rewind again leaves a stopped one alone.
        if (_destroyBox.animator.enabled)
        {
            _destroyBox.animator.ResetTrigger("StartDestroy");
            _destroyBox.animator.Play("Idle");
            _destroyBox.animator.enabled = false;
        }
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }

    protected override void InitVariable()
    {
        base.InitVariable();

        // Read once at initialisation; LoadToSaveEvent puts this sprite back each time time
        // resumes.
        _originSprite = _destroyBox.spriteRenderer.sprite;
    }
}
