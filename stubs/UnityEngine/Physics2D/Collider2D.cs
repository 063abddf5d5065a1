// Stand-in for Unity's Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D (UnityEngine): axis-aligned boxes.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        // Half size in world units for the given lossy scale, and the shape's own centre in local units.
        internal abstract Vector2 Half(Vector3 scale);
        internal virtual Vector2 Mid { get { return Vector2.zero; } }

        internal void Box(out Vector2 center, out Vector2 half)
        {
            // The transform's rotation is not applied, so the box stays axis-aligned as the object
            // turns, unlike Unity's rotated shapes.
            Vector3 p = transform.position, s = transform.lossyScale;
            Vector2 o = offset + Mid;
            center = new Vector2(p.x + o.x * s.x, p.y + o.y * s.y);
            half = Half(s);
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 c, h;
                Box(out c, out h);
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(h.x * 2f, h.y * 2f, 0f));
            }
        }

        public bool IsTouching(Collider2D collider)
        {
            return PhysicsWorld.pairs.Exists(p => (p.a.c == this && p.b.c == collider) || (p.b.c == this && p.a.c == collider));
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 c, h;
            Box(out c, out h);
            // For a circle or polygon this tests the bounding box, so a point in its corners
            // counts as inside, unlike Unity, which tests the real outline.
            return Math.Abs(point.x - c.x) <= h.x && Math.Abs(point.y - c.y) <= h.y;
        }

        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = 0;
            foreach (PhysicsWorld.Pair p in PhysicsWorld.pairs)
            {
                if (p.trigger || n == contacts.Length) continue;
                if (p.a.c == this) contacts[n++] = new ContactPoint2D(p.point, p.b.rb);
                else if (p.b.c == this) contacts[n++] = new ContactPoint2D(p.point, p.a.rb);
            }
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Half(Vector3 s)
        {
            return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Half(Vector3 s)
        {
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        void MinMax(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }

        internal override Vector2 Mid
        {
            get { Vector2 min, max; MinMax(out min, out max); return (min + max) / 2f; }
        }

        internal override Vector2 Half(Vector3 s)
        {
            Vector2 min, max;
            MinMax(out min, out max);
            return new Vector2(Math.Abs((max.x - min.x) * s.x) / 2f, Math.Abs((max.y - min.y) * s.y) / 2f);
        }
    }
}
