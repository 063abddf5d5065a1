/*
 * Extends the destroy-box rewind for a box variant that has shadow materials and a shadow polygon.
 * LoadTime switches into load mode itself instead of calling the base LoadTime. It pops the
 * sprite, sprite position, destroyed flag, timer and start flag, then sets the colliders, trigger,
 * material and shadow polygon to match the destroyed flag. When saving resumes, LoadToSaveEvent
 * restores the body type and resumes the destroy animation from the parked timer.
 */
using UnityEngine;

public class DestroyBoxS3TimeLog : DestroyBoxTimeLog
{
    [SerializeField] private Animator animator;

    public override void SaveTime()
    {
        base.SaveTime();
    }

    public override bool LoadTime()
    {
        // An empty start-destroy stack means no snapshot is left; the other inherited lists are
        // popped in step with it.
        if (_isStartDestroyList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        // Load mode is entered once, on the first load step after saving.
        if (!_isLoad)
        {
            _isLoad = true;
            SaveToLoadEvent();
        }

        _destroyBox.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);

        _destroyBox.spriteRenderer.transform.position = _spritePositionList[_spritePositionList.Count - 1];
        _spritePositionList.RemoveAt(_spritePositionList.Count - 1);

        _destroyBox.isDestroyed = _isDestroyList[_isDestroyList.Count - 1];
        _isDestroyList.RemoveAt(_isDestroyList.Count - 1);

        if (_destroyBox.isDestroyed)
        {
            _destroyBox.collider2D.enabled = false;
            _destroyBox.trigger2D.enabled = false;
            _destroyBox.spriteRenderer.material = ((DestroyBox_S3) _box).shadowMaterial;
            _destroyBox.sfPolygon.enabled = false;
        }
        else
        {
            _destroyBox.collider2D.enabled = true;
            _destroyBox.trigger2D.enabled = true;
            _destroyBox.spriteRenderer.material = ((DestroyBox_S3) _box).noShadowMaterial;
            _destroyBox.sfPolygon.enabled = true;
        }

        // The timer is parked until LoadToSaveEvent, where it positions the destroy animation.
        _tempDestroyTimer = _destroyTimerList[_destroyTimerList.Count - 1];
        _destroyTimerList.RemoveAt(_destroyTimerList.Count - 1);


        _destroyBox.isStartDestroy = _isStartDestroyList[_isStartDestroyList.Count - 1];
        _isStartDestroyList.RemoveAt(_isStartDestroyList.Count - 1);
        // The effect plays only on a step where the restored start flag differs from the one
        // restored on the previous step.
        if (_destroyBox.isStartDestroy != _preIsStartDestroy)
        {
            boxEffect.PlayEffect();
        }

        _preIsStartDestroy = _destroyBox.isStartDestroy;

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        // The body type is written only when a rigidbody exists and its type differs from the
        // parked one.
        if (_destroyBox.rigidbody2D != null &&
            _destroyBox.rigidbody2D.bodyType != _tempRigidbodyType2D)
        {
            _destroyBox.rigidbody2D.bodyType = _tempRigidbodyType2D;
        }

        // The sprite and animator are reset to idle before the code picks which clip to resume.
        _destroyBox.spriteRenderer.sprite = _originSprite;
        _destroyBox.animator.enabled = true;
        _destroyBox.animator.ResetTrigger("StartDestroy");
        _destroyBox.animator.Play("Idle");
        _destroyBox.destroyTimer = _tempDestroyTimer;
        if (!_destroyBox.isDestroyed)
        {
            if (_destroyBox.destroyTimer > 0)
            {
                // Clamping keeps the normalized time at most 1. For example, with a destroy time
                // of 2, a timer of 0.5 resumes DestroyBox at 0.25, and a timer of 3 is clamped to
                // 2 and resumes it at 1.
                if (_destroyBox.destroyTimer > _destroyBox.Get_destroyTime())
                {
                    _destroyBox.destroyTimer = _destroyBox.Get_destroyTime();
                }

                _destroyBox.animator.Play("DestroyBox", 0,
                    _destroyBox.destroyTimer / _destroyBox.Get_destroyTime());
            }
            else if (_destroyBox.isStartDestroy)
            {
                // No timer remains but destruction has started, so DestroyBox plays from its
                // start.
                _destroyBox.animator.Play("DestroyBox");
            }
            else
            {
                _destroyBox.animator.Play("Idle");
            }
        }
        else
        {
            // A destroyed box stays without colliders, trigger or shadow polygon and uses the
            // shadow material, as in the destroyed branch of LoadTime.
            _destroyBox.collider2D.enabled = false;
            _destroyBox.trigger2D.enabled = false;
            _destroyBox.spriteRenderer.material = ((DestroyBox_S3) _box).shadowMaterial;
            _destroyBox.sfPolygon.enabled = false;
            _destroyBox.animator.Play("DestroyBox", 0, 10);
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        // The animator is turned off during load, so the sprites set on each load step are not
        // driven by animation.
        _destroyBox.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
