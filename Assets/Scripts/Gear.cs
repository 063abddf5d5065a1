/*
 * Spins its object about the world z axis by _angularSpeed degrees per second.
 */
using UnityEngine;

public class Gear : MonoBehaviour
{
    [SerializeField]
    protected float _angularSpeed = 20f;

    void FixedUpdate()
    {
        this.transform.Rotate(0, 0, this._angularSpeed * Time.deltaTime, Space.World);
    }
}
