/*
 * After the ice box's own restore succeeds, makes the ground checker's active state follow that of
 * the restored sprite object, so both are active or both inactive. A failed base load returns
 * before this step.
 */
using UnityEngine;

public class IceBoxS2BTimeLog : IceBoxTimeLog
{
    public override bool LoadTime()
    {
        if (!base.LoadTime())
        {
            return false;
        }

        if (!((DestroyIceBox_S2_B) _box).groundChecker.gameObject.activeInHierarchy &&
            ((DestroyIceBox_S2_B) _box).spriteRenderer.gameObject.activeInHierarchy)
        {
            ((DestroyIceBox_S2_B) _box).groundChecker.gameObject.SetActive(true);
        }
        else if (((DestroyIceBox_S2_B) _box).groundChecker.gameObject.activeInHierarchy &&
                 !((DestroyIceBox_S2_B) _box).spriteRenderer.gameObject.activeInHierarchy)
        {
            ((DestroyIceBox_S2_B) _box).groundChecker.gameObject.SetActive(false);
        }

        return true;
    }
}
