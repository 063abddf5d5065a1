/*
 * Kills a player that touches the spike and holds the corpse with a friction joint, moving the
 * corpse under the spike's parent.
 */
using UnityEngine;

public class SpikeOnSpikeWall : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Prisoner prisoner = other.transform.root.GetComponent<Prisoner>();
            Corpse corpse = prisoner.DieWithWeapon();
            if (!corpse)
            {
                return;
            }

            FrictionJoint2D joint2D = gameObject.AddComponent<FrictionJoint2D>(); // 连接尸体的关节
            Rigidbody2D rigidbody2D = corpse.GetComponent<Rigidbody2D>();
            corpse.transform.parent = gameObject.transform.parent;
            joint2D.connectedBody = rigidbody2D;
            // Assigning constraints replaces any earlier ones, and the next line adds the rotation
            // lock, leaving Y position and rotation frozen.
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY; // 冻结Y轴位移
            rigidbody2D.freezeRotation = true;
            joint2D.maxForce = 80; //最大阻力 
            joint2D.maxTorque = 10000;
        }
    }
}
