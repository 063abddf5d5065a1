/*
 * A trigger that kills any Player-tagged collider entering it by calling DieScalde on the Prisoner
 * at that collider's root.
 */
using UnityEngine;

public class IsolationArea : MonoBehaviour
{
    [SerializeField]
    [Tooltip("是否可以移动")]
    private bool _canMove;

    private void Awake()
    {
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.CompareTag("Player"))
        {
            // The Prisoner sits on the root transform, so any child collider of the player also
            // triggers this.
            Prisoner target = coll.transform.root.GetComponent<Prisoner>();
            target.DieScalde();
        }
    }
}
