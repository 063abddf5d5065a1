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
        if (_isStartDestroyList.Count == 0)
        {
            EmptyEvent();
            return false;
        }

        if (!_isLoad)
        {
            _isLoad = true;
            SaveToLoadEvent();
        }

        ((DestroyBox_S3) _box).spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);

        ((DestroyBox_S3) _box).spriteRenderer.transform.position = _spritePositionList[_spritePositionList.Count - 1];
        _spritePositionList.RemoveAt(_spritePositionList.Count - 1);

        ((DestroyBox_S3) _box).isDestroyed = _isDestroyList[_isDestroyList.Count - 1];
        _isDestroyList.RemoveAt(_isDestroyList.Count - 1);

        if (((DestroyBox_S3) _box).isDestroyed)
        {
            ((DestroyBox_S3) _box).collider2D.enabled = false;
            ((DestroyBox_S3) _box).trigger2D.enabled = false;
            ((DestroyBox_S3) _box).spriteRenderer.material = ((DestroyBox_S3) _box).shadowMaterial;
            ((DestroyBox_S3) _box).sfPolygon.enabled = false;
        }
        else
        {
            ((DestroyBox_S3) _box).collider2D.enabled = true;
            ((DestroyBox_S3) _box).trigger2D.enabled = true;
            ((DestroyBox_S3) _box).spriteRenderer.material = ((DestroyBox_S3) _box).noShadowMaterial;
            ((DestroyBox_S3) _box).sfPolygon.enabled = true;
        }

        _tempDestroyTimer = _destroyTimerList[_destroyTimerList.Count - 1];
        _destroyTimerList.RemoveAt(_destroyTimerList.Count - 1);


        ((DestroyBox_S3) _box).isStartDestroy = _isStartDestroyList[_isStartDestroyList.Count - 1];
        _isStartDestroyList.RemoveAt(_isStartDestroyList.Count - 1);
        if (((DestroyBox_S3) _box).isStartDestroy != _preIsStartDestroy)
        {
            boxEffect.PlayEffect();
        }

        _preIsStartDestroy = ((DestroyBox_S3) _box).isStartDestroy;

        return true;
    }

    protected override void LoadToSaveEvent()
    {
        if (((DestroyBox_S3) _box).rigidbody2D != null &&
            ((DestroyBox_S3) _box).rigidbody2D.bodyType != _tempRigidbodyType2D)
        {
            ((DestroyBox_S3) _box).rigidbody2D.bodyType = _tempRigidbodyType2D;
        }

        ((DestroyBox_S3) _box).spriteRenderer.sprite = _originSprite;
        ((DestroyBox_S3) _box).animator.enabled = true;
        ((DestroyBox_S3) _box).animator.ResetTrigger("StartDestroy");
        ((DestroyBox_S3) _box).animator.Play("Idle");
        ((DestroyBox_S3) _box).destroyTimer = _tempDestroyTimer;
        if (!((DestroyBox_S3) _box).isDestroyed)
        {
            if (((DestroyBox_S3) _box).destroyTimer > 0)
            {
                if (((DestroyBox_S3) _box).destroyTimer > ((DestroyBox_S3) _box).Get_destroyTime())
                {
                    ((DestroyBox_S3) _box).destroyTimer = ((DestroyBox_S3) _box).Get_destroyTime();
                }

                ((DestroyBox_S3) _box).animator.Play("DestroyBox", 0,
                    ((DestroyBox_S3) _box).destroyTimer / ((DestroyBox_S3) _box).Get_destroyTime());
            }
            else if (((DestroyBox_S3) _box).isStartDestroy)
            {
                ((DestroyBox_S3) _box).animator.Play("DestroyBox");
            }
            else
            {
                ((DestroyBox_S3) _box).animator.Play("Idle");
            }
        }
        else
        {
            ((DestroyBox_S3) _box).collider2D.enabled = false;
            ((DestroyBox_S3) _box).trigger2D.enabled = false;
            ((DestroyBox_S3) _box).spriteRenderer.material = ((DestroyBox_S3) _box).shadowMaterial;
            ((DestroyBox_S3) _box).sfPolygon.enabled = false;
            ((DestroyBox_S3) _box).animator.Play("DestroyBox", 0, 10);
        }
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        ((DestroyBox_S3) _box).animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
