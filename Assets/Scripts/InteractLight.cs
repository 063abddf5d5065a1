/*
 * Lights that tell SunCreature objects whether they are lit. Each instance registers in the static
 * _LIGHT_LIST on Awake. Trigger events from SunCreature-tagged colliders run CheckCanInteract,
 * which needs overlap with the configured collider and a clear ray, then calls AddLight or
 * RemoveLight on the creature. ForceCheck reruns that test against every registered light.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灯 隐藏交互的灯
/// </summary>
public class InteractLight : MonoBehaviour
{
    [Header("组件配置")]
    [SerializeField] Collider2D _collider;

    //----运行时变量----
    public static List<InteractLight> _LIGHT_LIST = new List<InteractLight>();//光源列表

    //----逻辑----
    public static bool ForceCheck(Collider2D collider)
    {
        bool hasTriggerOn = false;
        //清除列表中的空对象
        for (int i = _LIGHT_LIST.Count - 1; i >= 0; i--)
        {
            if (!_LIGHT_LIST[i])
                _LIGHT_LIST.RemoveAt(i);
        }
        for (int i = 0; i < _LIGHT_LIST.Count; i++)
        {
            // The non-short-circuit |= makes every light run its check, so each adds or removes
            // itself on the creature even after an earlier light reported a hit.
            hasTriggerOn |= _LIGHT_LIST[i].CheckCanInteract(collider);
        }
        return hasTriggerOn;
    }
    private void Awake()
    {
        Init();
    }
    private void Init()
    {
        InitStaticList();
    }
    private void InitStaticList()
    {
        // A repeat registration empties the whole list before re-adding, so this instance never
        // appears twice.
        if (_LIGHT_LIST.Contains(this))
            _LIGHT_LIST.Clear();
        _LIGHT_LIST.Add(this);
    }
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        CommonTriggerEnter(collider);
    }
    protected virtual void OnTriggerStay2D(Collider2D collider)
    {
        CommonTriggerEnter(collider);
    }
    protected virtual void OnTriggerExit2D(Collider2D collider)
    {
        CommonTriggerExit(collider);
    }
    protected virtual void CommonTriggerEnter(Collider2D collider)
    {
        if (collider.CompareTag("SunCreature"))
        {
            CheckCanInteract(collider);
        }
    }
    protected virtual void CommonTriggerExit(Collider2D collider)
    {
        if (collider.CompareTag("SunCreature"))
            collider.GetComponent<SunCreature>().RemoveLight(this);
    }
    protected virtual bool CheckCanInteract(Collider2D collider)
    {
        if (!_collider)
            return false;
        // The target's pivot must lie inside this light's collider, or the two colliders must be
        // touching.
        if (!_collider.OverlapPoint(collider.transform.position) && !_collider.IsTouching(collider))
            return false;
        if (RayTrigger(collider, (Vector2)collider.transform.position))
        {
            TriggerOn(collider);
            return true;
        }
        else
        {
            TriggerOff(collider);
            return false;
        }
    }
    protected virtual void TriggerOn(Collider2D collider)
    {
        collider.GetComponent<SunCreature>().AddLight(this);
    }
    protected virtual void TriggerOff(Collider2D collider)
    {
        collider.GetComponent<SunCreature>().RemoveLight(this);
    }

    /// <summary>
    /// 射线检测是否有物体阻挡
    /// </summary>
    /// <param name="collider"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    protected bool RayTrigger(Collider2D collider, Vector2 pos)
    {
        Vector2 offs = pos - (Vector2)transform.position;
        // The ray starts at the light's pivot and has no length limit; hits are examined in the
        // order Physics2D returns them.
        RaycastHit2D[] raycastHit2Ds = Physics2D.RaycastAll(transform.position, offs);
        for (int i = 0; i < raycastHit2Ds.Length; i++)
        {
            // Colliders on the light's own object are skipped; reaching the target first means the
            // target is lit.
            if (raycastHit2Ds[i].collider.gameObject == gameObject)
                continue;
            if (raycastHit2Ds[i].collider == collider)
                return true;
            // Trigger colliders and objects with a Lamp do not block. Any other collider reached
            // first blocks the ray, and a ray that never meets the target also reports false.
            if (raycastHit2Ds[i].collider.isTrigger)
                continue;
            if (raycastHit2Ds[i].collider.GetComponent<Lamp>())
                continue;
            else return false;
        }
        return false;
    }
}
