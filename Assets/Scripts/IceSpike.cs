/*
 * Ground spike that falls when triggered. Each instance is in the static list from Awake until
 * OnDestroy. OnTrigger makes its body dynamic so physics drops it. HasCorpse asks whether any
 * FrictionJoint2D on this object is connected to a given body.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 冰刺：囚犯经过下方时落下，像地刺一样插住尸体
/// </summary>
public class IceSpike : GroundSpike
{
    public static List<IceSpike> iceSpikesList = new List<IceSpike>();

    private void Awake()
    {
        iceSpikesList.Add(this);
    }

    private void OnDestroy()
    {
        iceSpikesList.Remove(this);
    }

    /// <summary>
    /// 落下
    /// </summary>
    public void OnTrigger()
    {
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
    }

    /// <summary>
    /// 是否插住了这具尸体
    /// </summary>
    public bool HasCorpse(Rigidbody2D corpse)
    {
        foreach (FrictionJoint2D joint in GetComponents<FrictionJoint2D>())
        {
            if (joint.connectedBody == corpse)
                return true;
        }

        return false;
    }
}
