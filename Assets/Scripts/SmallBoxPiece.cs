/*
 * Hides a box fragment and makes its body static once its destroy delay has passed, counting time
 * in physics steps. Counting stops while an attached time log reports it is loaded, and also stops
 * once the sprite is hidden.
 */
using UnityEngine;

/// <summary>
/// 易碎箱子的碎片
/// </summary>
public class SmallBoxPiece : MonoBehaviour
{
    [Header("组件配置")] public Rigidbody2D rigidbody2D;

    public SpriteRenderer spriteRenderer;
    [SerializeField] private BoxPieceTimeLog _timeLog;

    /// <summary>
    /// 碎片销毁延迟
    /// </summary>
    private float _destroyDelay;

    /// <summary>
    /// 碎片销毁计时
    /// </summary>
    [HideInInspector] public float destroyTimer;

    /// <summary>
    /// 初始化碎片销毁时间
    /// </summary>
    /// <param name="destroyDelay">设置的销毁时间</param>
    public void Init(float destroyDelay)
    {
        this._destroyDelay = destroyDelay;
    }

    private void FixedUpdate()
    {
        //取消残章原因
        if (_timeLog && _timeLog.IsLoad())
        {
            return;
        }

        //取消已加载过的原因
        if (!spriteRenderer.enabled)
        {
            return;
        }

        // With Init(3), the fragment disappears after about 3 seconds. The delay defaults to zero,
        // so without Init it disappears on the first step.
        if (destroyTimer >= _destroyDelay)
        {
            DestroySelf();
            destroyTimer = 0;
        }
        else
        {
            destroyTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// 销毁对象
    /// </summary>
    private void DestroySelf()
    {
        spriteRenderer.enabled = false;
        // A static body stops moving, so the fragment stays in place while the object itself
        // remains.
        rigidbody2D.bodyType = RigidbodyType2D.Static;
    }

    public float Get_destroyDelay()
    {
        return _destroyDelay;
    }
}
