/*
 * Box whose collider starts disabled. After a delay counted in FixedUpdate, the collider turns on
 * and the birth animation and optional particle effect play. This happens once, and the count
 * pauses while _timeLog.IsLoad() is true.
 */
using UnityEngine;

/// <summary>
/// 延时出现的箱子
/// </summary>
public class BirthBox : Box
{
    [Header("出生配置")]
    [Tooltip("出生延迟")]
    [SerializeField] private float _delay = 1f;
    [SerializeField] private string _birthAnimName = "Birth";
    [SerializeField] private BoxEffect _boxEffect;
    public Animator animator;

    [HideInInspector] public float delayTimer;
    [HideInInspector] public bool isStarted;

    protected override void Init()
    {
        base.Init();
        collider2D.enabled = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (_timeLog && _timeLog.IsLoad() || isStarted)
            return;

        // Inside FixedUpdate, deltaTime is the fixed step. With a 1 s delay and a 0.02 s step, the
        // box appears after 50 steps.
        delayTimer += Time.deltaTime;
        if (delayTimer >= _delay)
        {
            isStarted = true;
            collider2D.enabled = true;
            animator.Play(_birthAnimName);
            if (_boxEffect)
            {
                _boxEffect.PlayEffect();
            }
        }
    }
}
