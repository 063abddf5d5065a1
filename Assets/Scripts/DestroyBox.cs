/*
 * Box that breaks in two phases. A trigger contact from a Player- or Corpse-tagged collider calls
 * StartDestroy, which plays the break animation and effect once. FixedUpdate then counts
 * _destroyTime, after which DestroySelf hides the sprite and disables the colliders and sfPolygon,
 * and TriggerBoxBreakEvent runs. Subclasses can change which contacts count, when breaking starts
 * and what the break event does. Both phases pause while _timeLog.IsLoad() is true.
 */
using UnityEngine;

/// <summary>
/// 可破坏的箱子：被触碰后开始碎裂，碎裂时间到后消失
/// </summary>
public class DestroyBox : Box
{
    #region 字段
    [Header("碎裂配置")]
    [Tooltip("开始碎裂到消失的时间")]
    [SerializeField] protected float _destroyTime = 1f;
    [SerializeField] protected BoxEffect _boxEffect;
    public Animator animator;

    [HideInInspector] public bool isStartDestroy;
    [HideInInspector] public bool isDestroyed;
    [HideInInspector] public float destroyTimer;
    #endregion

    public float Get_destroyTime()
    {
        return _destroyTime;
    }

    #region 帧函数
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (_timeLog && _timeLog.IsLoad() || !isStartDestroy || isDestroyed)
            return;

        // With _destroyTime at 1, the box vanishes about one second after the first contact. Once
        // isDestroyed is set, counting stops for good.
        destroyTimer += Time.deltaTime;
        if (destroyTimer >= _destroyTime)
        {
            DestroySelf();
            TriggerBoxBreakEvent();
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        if (_timeLog && _timeLog.IsLoad())
            return;

        if (CanDestroy(collider))
        {
            StartDestroy(collider);
        }
    }
    #endregion

    #region 碎裂
    /// <summary>
    /// 囚犯或尸体的触碰能使箱子碎裂
    /// </summary>
    protected virtual bool CanDestroy(Collider2D collider)
    {
        return collider.CompareTag("Player") || collider.CompareTag("Corpse");
    }

    /// <summary>
    /// 开始碎裂
    /// </summary>
    /// <param name="collider">触碰的物体，自动碎裂时为空</param>
    protected void StartDestroy(Collider2D collider)
    {
        // Later contacts are ignored, so the animation does not restart.
        if (isStartDestroy)
            return;

        isStartDestroy = true;
        animator.Play("DestroyBox");
        if (_boxEffect)
        {
            _boxEffect.PlayEffect();
        }
    }

    protected virtual void DestroySelf()
    {
        // The box is hidden and its colliders switched off rather than destroyed, so the component
        // and its fields remain.
        isDestroyed = true;
        spriteRenderer.gameObject.SetActive(false);
        collider2D.enabled = false;
        trigger2D.enabled = false;
        sfPolygon.enabled = false;
    }

    /// <summary>
    /// 碎裂完成的事件，由子类实现
    /// </summary>
    protected virtual void TriggerBoxBreakEvent()
    {
    }
    #endregion
}
