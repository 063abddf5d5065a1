// Stand-in for Unity's Collision2D and ContactPoint2D (UnityEngine): what a collision message carries.
namespace UnityEngine
{
    public class Collision2D
    {
        readonly Rigidbody2D rigidbody;

        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.contacts = contacts;
        }

        // The other side: its collider, and (as in Unity) its rigidbody's object if it has one.
        public Collider2D collider { get; }
        public ContactPoint2D[] contacts { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Rigidbody2D otherRigidbody)
        {
            this.point = point;
            this.otherRigidbody = otherRigidbody;
        }

        public Vector2 point { get; }
        public Rigidbody2D otherRigidbody { get; }
    }
}
