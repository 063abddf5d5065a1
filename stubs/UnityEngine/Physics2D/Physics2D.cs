// Stand-in for Unity's Physics2D and RaycastHit2D (UnityEngine): gravity and queries over the colliders' boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Tests rays and boxes against the axis-aligned boxes of the shapes PhysicsWorld yields for
    /// the layer mask, and orders ray hits nearest first.
    /// </summary>
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // A ray that starts inside a collider hits it at the origin; triggers count (Unity's defaults).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (PhysicsWorld.Shape s in PhysicsWorld.Shapes(layerMask))
            {
                float t0 = 0f, t1 = distance;
                if (Slab(origin.x, d.x, s.center.x, s.half.x, ref t0, ref t1) && Slab(origin.y, d.y, s.center.y, s.half.y, ref t0, ref t1))
                    hits.Add(new RaycastHit2D { collider = s.c, point = origin + d * t0, distance = t0 });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float o, float d, float c, float h, ref float t0, ref float t1)
        {
            if (d == 0f) return Math.Abs(o - c) <= h;
            float a = (c - h - o) / d, b = (c + h - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return t0 <= t1;
        }

        /// <summary>
        /// The angle is ignored here, unlike Unity, which rotates the box by it.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            return PhysicsWorld.Shapes(layerMask)
                .Where(s => Math.Abs(s.center.x - point.x) <= s.half.x + size.x / 2f && Math.Abs(s.center.y - point.y) <= s.half.y + size.y / 2f)
                .Select(s => s.c).ToArray();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        internal float distance;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
