/*
 * Breaks like an ordinary ice box and also deactivates the linked ground checker's object.
 */
using UnityEngine;

public class DestroyIceBox_S2_B : DestroyIceBox
{
    [Header("特殊配置")] [SerializeField] public GroundChecker groundChecker;

    protected override void DestroySelf()
    {
        base.DestroySelf();

        this.groundChecker.gameObject.SetActive(false);
    }
}
