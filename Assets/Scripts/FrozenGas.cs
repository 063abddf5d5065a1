/*
 * Freezing gas zone: each physics step it refreshes the range through the base class, then applies
 * its effect to the one tracked object nearest the source along the flow direction. A Player there
 * dies through DieFrozen, a Corpse is frozen for _freezeTime seconds, and any other object in
 * front takes the gas so nothing happens. Because this runs every step, the effect repeats for as
 * long as the same object stays frontmost.
 */
using UnityEngine;

public class FrozenGas : Gas
{
    [SerializeField]
    [Tooltip("冻结时间")]
    private float _freezeTime = 3;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        TakeEffect();

        Debug.Log("count:" + this._objects.Count);
    }

    /// <summary>
    /// Returns true only when a Player or Corpse was affected; the base call has already dropped
    /// destroyed colliders and returns false for an empty list.
    /// </summary>
    protected override bool TakeEffect()
    {
        if (!base.TakeEffect())
        {
            return false;
        }

        // 找出最开始的物体
        GameObject firstFlag = this._objects[0].gameObject;

        for (int i = 0; i < this._objects.Count; i++)
        {
            if (!this._objects[i])
            {
                this._objects.Remove(this._objects[i]);
                continue;
            }

            Vector3 newObjPos = firstFlag.transform.position;
            Vector3 nowObjPos = this._objects[i].transform.position;
            // Keeps whichever object the gas reaches first: with RIGHT, an object at x = 2
            // replaces one at x = 5, since the flow comes from lower x.
            switch (this._gasDirection)
            {
                case GasDir.RIGHT:
                    if (newObjPos.x > nowObjPos.x)
                    {
                        firstFlag = this._objects[i].gameObject;
                    }
                    break;
                case GasDir.LEFT:
                    if (newObjPos.x < nowObjPos.x)
                    {
                        firstFlag = this._objects[i].gameObject;
                    }
                    break;
                case GasDir.UP:
                    if (newObjPos.y > nowObjPos.y)
                    {
                        firstFlag = this._objects[i].gameObject;
                    }
                    break;
                case GasDir.DOWN:
                    if (newObjPos.y < nowObjPos.y)
                    {
                        firstFlag = this._objects[i].gameObject;
                    }
                    break;
            }
        }

        if (!firstFlag.CompareTag("Player") && !firstFlag.CompareTag("Corpse"))
        {
            return false;
        }

        if (firstFlag.CompareTag("Player"))
        {
            Prisoner player = firstFlag.transform.root.GetComponent<Prisoner>();
            player.DieFrozen();

            return true;
        }
        else if (firstFlag.CompareTag("Corpse"))
        {
            Corpse corpse = firstFlag.gameObject.GetComponent<Corpse>();
            corpse.FreezeCorpse(this._freezeTime);

            return true;
        }

        return false;
    }
}
