/*
 * Collects the rigidbodies inside a trigger area and, when Explosion runs, pushes each one away
 * from the zone's centre, then hides the zone. Trigger enter and stay add a body to a list without
 * duplicates, and exit removes it. A player-tagged collider is resolved to the rigidbody on its
 * hierarchy root. Explosion is never called here, so a subclass decides when it fires.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 爆炸区域
/// </summary>
public class ExplosionZone : MonoBehaviour
{
    [Header("组件配置")]
    public SpriteRenderer spriteRenderer;
    [HideInInspector]
    public Collider2D collider2D;
    [HideInInspector]
    public Collider2D trigger2D;

    [Header("属性配置")]
    [SerializeField]
    protected float _explosionForce = 100;  // 爆炸强度

    /// <summary>
    /// Bodies currently inside the trigger. Duplicates are refused because Stay fires every physics
    /// step for the same collider.
    /// </summary>
    protected List<Rigidbody2D> _explosionRigidbodyList = new List<Rigidbody2D>();


    protected virtual void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
        InitComponent();
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected virtual void InitComponent()
    {
        trigger2D = GetComponent<Collider2D>();
        // spriteRenderer must be assigned in the Inspector before Awake, or this line throws. The
        // solid collider comes from the sprite's object, and the trigger comes from this one.
        collider2D = spriteRenderer.GetComponent<Collider2D>();
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider2D)
    {
        Rigidbody2D rigidbody2D = null;
        if (collider2D.gameObject.CompareTag("Player"))
        {
            rigidbody2D = collider2D.transform.root.GetComponent<Rigidbody2D>();
        }
        else
        {
            rigidbody2D = collider2D.GetComponent<Rigidbody2D>();
        }
        if (rigidbody2D)
        {
            AddExplosionTarget(rigidbody2D);
        }
    }

    protected virtual void OnTriggerStay2D(Collider2D collider2D)
    {
        Rigidbody2D rigidbody2D = null;
        if (collider2D.gameObject.CompareTag("Player"))
        {
            rigidbody2D = collider2D.transform.root.GetComponent<Rigidbody2D>();
        }
        else
        {
            rigidbody2D = collider2D.GetComponent<Rigidbody2D>();
        }
        if (rigidbody2D)
        {
            AddExplosionTarget(rigidbody2D);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D collider2D)
    {
        Rigidbody2D rigidbody2D = null;
        if (collider2D.gameObject.CompareTag("Player"))
        {
            rigidbody2D = collider2D.transform.root.GetComponent<Rigidbody2D>();
        }
        else
        {
            rigidbody2D = collider2D.GetComponent<Rigidbody2D>();
        }
        if (rigidbody2D)
        {
            RemoveExplosionTarget(rigidbody2D);
        }
    }

    protected virtual void AddExplosionTarget(Rigidbody2D rigidbody2D)
    {
        if (!_explosionRigidbodyList.Contains(rigidbody2D))
        {
            _explosionRigidbodyList.Add(rigidbody2D);
        }
    }

    protected virtual void RemoveExplosionTarget(Rigidbody2D rigidbody2D)
    {
        if (_explosionRigidbodyList.Contains(rigidbody2D))
        {
            _explosionRigidbodyList.Remove(rigidbody2D);
        }
    }

    protected virtual void Explosion()
    {
        for (int i = 0; i < _explosionRigidbodyList.Count; i++)
        {
            // 计算爆炸力度
            var rigidbody2D = _explosionRigidbodyList[i];
            var rigidbodyV2 = (Vector2)rigidbody2D.transform.position;
            // Direction from the zone centre to the body. For example, a zone at (0,0) and a body
            // at (3,4) give (0.6,0.8), so the default force of 100 pushes with (60,80). A body
            // exactly at the centre gets a zero vector and no push.
            var forceDirection = (rigidbodyV2 - (Vector2)transform.position).normalized;

            // 像外散开
            rigidbody2D.AddForce(forceDirection * _explosionForce);
        }

        // Clearing the list means a later call cannot push the same bodies again.
        _explosionRigidbodyList.Clear();
        TempDestroy();
    }

    /// <summary>
    /// 临时摧毁自己，解除ExplosionZone的物理效果和显示效果
    /// </summary>
    protected virtual void TempDestroy()
    {
        // Relies on InitComponent having run in Awake, since both colliders are looked up there.
        collider2D.enabled = false;
        trigger2D.enabled = false;

        spriteRenderer.enabled = false;
    }
}
