/*
 * Tracks which Player or Corpse colliders stand on top of this object and carries them when it
 * moves. Collision callbacks add a collider only if none of its contacts with this body lie below
 * this collider's top edge, and remove it on exit. CheckObjectOnSnail re-verifies the list before
 * each carry. MoveObjectOnSnail shifts this transform and then recurses into riders that have
 * their own manager, so stacked objects ride together.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnailObjectManager : MonoBehaviour 
{
    [Header("组件配置")]

    [SerializeField]
    private Rigidbody2D _rigidbody2D;

    [SerializeField]
    private Collider2D _collider;

    /// <summary>
    /// Colliders currently riding on top; kept free of duplicates by AddObjectOnSnail.
    /// </summary>
    [HideInInspector]
    public List<Collider2D> objectOnSnail = new List<Collider2D>();

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
    }

    private void OnCollisionEnter2D(Collision2D collision2D)
    {
        AddObjectOnSnail(collision2D);
    }

    private void OnCollisionStay2D(Collision2D collision2D)
    {
        AddObjectOnSnail(collision2D);
    }
    
    private void OnCollisionExit2D(Collision2D collision2D)
    {
        RemoveObjectOnSnail(collision2D.collider);
    }

    private void AddObjectOnSnail(Collision2D collision2D)
    {
        if (!collision2D.gameObject.CompareTag("Player") && 
            !collision2D.gameObject.CompareTag("Corpse"))
        {
            return;
        }

        for (int i = 0; i < collision2D.contacts.Length; ++i)
        {
            // Only contacts involving this object's rigidbody decide whether the collider rests on
            // it.
            if (collision2D.contacts[i].otherRigidbody == _rigidbody2D)
            {
                // A point below the top edge means side or underside contact. Example: with the
                // top at y=2, a contact at y=1.5 rejects the collider.
                if (collision2D.contacts[i].point.y < 
                    _collider.bounds.max.y)
                {
                    return;
                }
            }
        }

        // Stay fires every physics frame, so the Contains check stops repeated adds.
        if (!objectOnSnail.Contains(collision2D.collider))
        {
            objectOnSnail.Add(collision2D.collider);
        }
    }

    private void RemoveObjectOnSnail(Collider2D collider2D)
    {
        if (!collider2D.gameObject.CompareTag("Player") && 
            !collider2D.gameObject.CompareTag("Corpse"))
        {
            return;
        }

        if (objectOnSnail.Contains(collider2D))
        {
            objectOnSnail.Remove(collider2D);
        }
    }

    public void CheckObjectOnSnail()
    {
        // Iterates backwards because RemoveObjectOnSnail can delete the current entry.
        for (int i = objectOnSnail.Count - 1; i >= 0; --i)
        {
            int contactCount = 0;

            // A fresh default-filled buffer of 10 slots. The first slot with no otherRigidbody
            // marks the end of the filled contacts, and contacts beyond 10 are not examined.
            ContactPoint2D[] cs = new ContactPoint2D[10];

            objectOnSnail[i].GetContacts(cs);

            for (int j = 0; j < cs.Length; ++j)
            {
                if (!cs[j].otherRigidbody)
                {
                    break;
                }

                if (cs[j].otherRigidbody != _rigidbody2D)
                {
                    continue;
                }

                ++contactCount;

                // Any contact below the top disqualifies the rider at once; -1 forces removal even
                // if earlier contacts had counted.
                if (cs[j].point.y < _collider.bounds.max.y)
                {
                    contactCount = -1;
                    break;
                }
            }

            // Zero means no contact with this body was found in the buffer.
            if (contactCount <= 0)
            {
                RemoveObjectOnSnail(objectOnSnail[i]);
            }
        }
    }

    public void MoveObjectOnSnail(float speed, Vector2 dir)
    {
        // Moves the transform directly, by speed × deltaTime along dir. Example: speed 2 and
        // deltaTime 0.02 moving right add 0.04 to x.
        Vector2 pos = transform.position;

        pos += dir * speed * Time.deltaTime;

        transform.position = pos;

        MoveOtherObjectOnSnail(speed, dir);
    }

    public void MoveOtherObjectOnSnail(float speed, Vector2 dir)
    {
        // Pruning first keeps riders that have stepped off from being dragged along.
        CheckObjectOnSnail();

        for (int i = 0; i < objectOnSnail.Count; ++i)
        {
            SnailObjectManager manager = null;

            // 根节点是玩家
            if (objectOnSnail[i].gameObject.CompareTag("Player"))
            {
                // Player colliders sit below the root, where the manager is looked up; corpse
                // colliders carry it on the same object.
                manager = objectOnSnail[i].transform.root.GetComponent<SnailObjectManager>();
            }
            // 根节点是尸体背包
            else
            {
                manager = objectOnSnail[i].transform.GetComponent<SnailObjectManager>();
            }

            if (manager)
            {
                // Recursion also carries anything standing on this rider.
                manager.MoveObjectOnSnail(speed, dir);
            }
        }
    }
}
