/*
 * Keeps a linked Lamp, or a Fluorescent when no Lamp is set, lit while at least one Player- or
 * Corpse-tagged collider is inside this trigger. The light goes off when the last one leaves.
 * Start marks the light as sensed and switches it off.
 */
using UnityEngine;

/// <summary>
/// 感应灯的区域
/// </summary>
public class SensingArea : MonoBehaviour
{
    [Tooltip("普通灯泡")]
    [SerializeField] Lamp _lamp;
    [Tooltip("流体关卡的荧光灯")]
    [SerializeField] Fluorescent _fluorescent;
    private int _bodyCount;     // 区域内的角色和尸体数
    //----逻辑----
    private void Start()
    {
        if (_lamp)
        {
            _lamp.senseLight = true;
            _lamp.TurnOff();
        }
        else if (_fluorescent)
        {
            _fluorescent.senseLight = true;
            _fluorescent.TurnOff();
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (!coll.CompareTag("Player") && !coll.CompareTag("Corpse"))
            return;
        _bodyCount++;
        if (_lamp)
        {
            _lamp.TurnOn();
        }
        else if (_fluorescent)
        {
            _fluorescent.TurnOn();
        }
    }
    private void OnTriggerExit2D(Collider2D coll)
    {
        if (!coll.CompareTag("Player") && !coll.CompareTag("Corpse"))
            return;
        // The count keeps the light on until every body has left; if two enter and one exits, the
        // count is 1 and the light stays lit.
        if (--_bodyCount > 0)
            return;
        if (_lamp)
        {
            _lamp.TurnOff();
        }
        else if (_fluorescent)
        {
            _fluorescent.TurnOff();
        }
    }
}
