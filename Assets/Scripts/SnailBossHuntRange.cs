/*
 * Feeds the boss snail its chase targets from a trigger zone. A collider tagged Player is
 * registered by its parent transform and one tagged Corpse by its own transform. Targets are added
 * on enter and again on every stay frame, and removed on exit. All other tags are ignored.
 */
using UnityEngine;

public class SnailBossHuntRange : MonoBehaviour 
{
    [Header("组件配置")]

    [SerializeField]
    private Snail_Boss _boss;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        CheckAdd(collider2D);
    }

    private void OnTriggerStay2D(Collider2D collider2D)
    {
        CheckAdd(collider2D);
    }

    private void OnTriggerExit2D(Collider2D collider2D)
    {
        if (collider2D.CompareTag("Player"))
        {
            _boss.RemoveTarget(collider2D.transform.parent);
        }

        else if (collider2D.CompareTag("Corpse"))
        {
            _boss.RemoveTarget(collider2D.transform);
        }
    }

    private void CheckAdd(Collider2D collider2D)
    {
        Transform add = null;

        if (collider2D.CompareTag("Player"))
        {
            // Exit removes the same parent transform, so Player adds and removals stay paired.
            add = collider2D.transform.parent;
        }
        else if (collider2D.CompareTag("Corpse"))
        {
            add = collider2D.transform;
        }
        else
        {
            return;
        }

        if (add)
        {
            _boss.AddTarget(add);
        }
    }
}
