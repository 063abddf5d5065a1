// Stand-in for ArcReactor (asset store): the 2D beam launcher casts its ray each frame and tells what it hits.
using UnityEngine;

public class ArcReactorHitInfo2D
{
    public ArcReactor_Launcher2D launcher;
}

public class ArcReactor_Launcher2D : MonoBehaviour
{
    public float distance = 10f;

    private void Update()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, distance);
        if (!hit)
            return;
        Component target = hit.collider.attachedRigidbody;  // the body hit, else the collider's own object
        if (!target)
            target = hit.collider;
        target.gameObject.SendMessage("ArcReactorHit", new ArcReactorHitInfo2D { launcher = this }, SendMessageOptions.DontRequireReceiver);
    }
}
