/*
 * Plays a one-time fly-away reaction when an object tagged Player touches this bird's trigger.
 * Either trigger callback calls FlyAway, which sets hasFlownAway, requests the BIRD_FLY sound and
 * plays the fly-away animation, so later contacts do nothing.
 */
using UnityEngine;

/// <summary>
/// 遇到玩家飞开的开心鸟
/// </summary>
public class Bird_FlyAway : MonoBehaviour
{
    #region 组件配置

    [Header("组件配置")] public Animator animator;
    public SpriteRenderer spriteRenderer;

    #endregion

    #region 开关

    [HideInInspector] public bool hasFlownAway; //是否已飞走

    #endregion

    #region 动画配置

    [Header("动画配置")] [SerializeField] private string _idleName = "Idle"; //静止状态
    [SerializeField] private string _flyAwayAnimName = "FlyAway"; //飞走动画名称

    #endregion

    #region 通用函数

    public string Get_idleName()
    {
        return _idleName;
    }

    public string Get_flyAwayAnimName()
    {
        return _flyAwayAnimName;
    }

    #endregion

    #region 公共函数

    protected void Awake()
    {
        Init();
    }

    private void Init()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!hasFlownAway && collision.gameObject.CompareTag("Player"))
        {
            FlyAway();
        }
    }

    /// <summary>
    /// The Stay callback uses the same guard, so if hasFlownAway is cleared while the player still
    /// overlaps, the bird flies again without a new entry.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!hasFlownAway && collision.gameObject.CompareTag("Player"))
        {
            FlyAway();
        }
    }

    private void FlyAway()
    {
        // Set first so that Stay callbacks in later physics steps skip FlyAway.
        hasFlownAway = true;

        // 播放音频
        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.BIRD_FLY);

        animator.Play(_flyAwayAnimName);
    }

    #endregion
}
