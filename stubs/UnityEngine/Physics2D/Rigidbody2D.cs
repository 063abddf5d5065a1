// Stand-in for Unity's Rigidbody2D (UnityEngine): a body the plain physics step (Engine.Physics.cs) moves.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyConstraints2D constraints;
        public PhysicsMaterial2D sharedMaterial;
        [NonSerialized] internal Vector2 force;

        /// <summary>
        /// This property is set-only here, unlike Unity, where isKinematic can also be read.
        /// </summary>
        public bool isKinematic
        {
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        /// <summary>
        /// The position is ignored here, so no torque is added, unlike Unity.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            AddForce(force);
        }
    }
}
