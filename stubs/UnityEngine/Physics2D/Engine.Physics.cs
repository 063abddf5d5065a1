// Stand-in for Unity's 2D physics step (UnityEngine): moves bodies, lets joints act, rolls circles on what they rest on,
// pushes bodies out of solids, sends trigger/collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static partial class Engine
    {
        static partial void PhysicsStep(float dt) { PhysicsWorld.Step(dt); }

        static partial void PhysicsReset() { PhysicsWorld.Reset(); }
    }

    internal static class PhysicsWorld
    {
        const float Tolerance = 0.01f, Epsilon = 0.001f;

        // A collider's box for this step.
        internal sealed class Shape
        {
            public Collider2D c;
            public Rigidbody2D rb;
            public Vector2 center, half;
            public int index;
            public bool Moving { get { return rb != null && rb.bodyType != RigidbodyType2D.Static; } }
        }

        // Two colliders touching in the last step.
        internal sealed class Pair
        {
            public Shape a, b;
            public bool trigger;
            public Vector2 point;
        }

        internal static List<Pair> pairs = new List<Pair>();

        internal static void Reset()
        {
            pairs.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
        }

        // Enabled colliders on active objects whose layer is in the mask.
        internal static List<Shape> Shapes(int layerMask)
        {
            List<Shape> list = new List<Shape>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape s = new Shape { c = c, rb = c.attachedRigidbody, index = list.Count };
                c.Box(out s.center, out s.half);
                list.Add(s);
            }
            return list;
        }

        internal static void Step(float dt)
        {
            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                    rb.velocity += (Physics2D.gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
            }
            // A joint with no connected body is skipped here, while in Unity such a joint holds
            // its body to a fixed point in the world.
            foreach (Joint2D joint in Object.FindObjectsOfType<Joint2D>())
                if (joint.enabled && joint.connectedBody != null && joint.connectedBody.bodyType == RigidbodyType2D.Dynamic) joint.Act(dt);
            foreach (Rigidbody2D rb in bodies)
            {
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0f;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity.y = 0f;
                if (rb.freezeRotation) rb.angularVelocity = 0f;
                if (rb.bodyType != RigidbodyType2D.Static && rb.angularVelocity != 0f)
                    rb.transform.Rotate(0f, 0f, rb.angularVelocity * dt, Space.World);
            }

            // Move along y and push out the overlaps whose shallower axis is y; then the same along x. Split so that
            // bodies slide over the seams between colliders.
            List<Shape> shapes = Shapes(-1);
            // Every layer takes part: the layer collision matrix that Unity consults is not
            // applied in this stub, so any two layers collide.
            List<Shape> solidDynamic = shapes.FindAll(s => !s.c.isTrigger && s.rb != null && s.rb.bodyType == RigidbodyType2D.Dynamic);
            for (int axis = 1; axis >= 0; axis--)
            {
                foreach (Rigidbody2D rb in bodies)
                    if (rb.bodyType != RigidbodyType2D.Static) Move(shapes, rb, axis, Get(rb.velocity, axis) * dt);
                for (int n = 0; n < 4; n++)
                    foreach (Shape a in solidDynamic)
                        foreach (Shape b in shapes) Solve(shapes, a, b, axis);
            }

            List<Pair> now = new List<Pair>();
            foreach (Shape a in shapes)
            {
                if (!a.Moving) continue;
                foreach (Shape b in shapes)
                {
                    if ((b.Moving && b.index <= a.index) || (object)a.rb == b.rb) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && a.rb.bodyType != RigidbodyType2D.Dynamic && (b.rb == null || b.rb.bodyType != RigidbodyType2D.Dynamic)) continue;
                    float dx = a.half.x + b.half.x - Math.Abs(a.center.x - b.center.x);
                    float dy = a.half.y + b.half.y - Math.Abs(a.center.y - b.center.y);
                    if (dx > -Tolerance && dy > -Tolerance)
                        now.Add(new Pair { a = a, b = b, trigger = trigger, point = ContactPoint(a, b, dx < dy ? 0 : 1) });
                }
            }

            List<Pair> before = pairs;
            pairs = now;
            foreach (Pair p in before)
                if (Find(now, p) == null) Send(p, "Exit");
            foreach (Pair p in now)
                Send(p, Find(before, p) != null ? "Stay" : "Enter");
        }

        static float Get(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }

        static Vector2 With(Vector2 v, int axis, float f)
        {
            if (axis == 0) v.x = f; else v.y = f;
            return v;
        }

        static void Move(List<Shape> shapes, Rigidbody2D rb, int axis, float d)
        {
            if (rb == null || d == 0f) return;
            Vector3 p = rb.transform.position;
            if (axis == 0) p.x += d; else p.y += d;
            rb.transform.position = p;
            foreach (Shape s in shapes)
                if ((object)s.rb == rb) s.center = With(s.center, axis, Get(s.center, axis) + d);
        }

        static float InvMass(Rigidbody2D rb, int axis)
        {
            RigidbodyConstraints2D freeze = axis == 0 ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY;
            return rb != null && rb.bodyType == RigidbodyType2D.Dynamic && (rb.constraints & freeze) == 0 ? 1f / rb.mass : 0f;
        }

        static float Friction(Shape s)
        {
            PhysicsMaterial2D m = s.c.sharedMaterial != null ? s.c.sharedMaterial : s.rb != null ? s.rb.sharedMaterial : null;
            return m != null ? m.friction : 0.4f;
        }

        // Pushes a (and b, shared by inverse mass) apart along the axis if it is the shallower one; the approaching velocity is lost into
        // the contact and friction (Coulomb, from that lost velocity) slows the sliding along the other axis.
        static void Solve(List<Shape> shapes, Shape a, Shape b, int axis)
        {
            if (b.c.isTrigger || (object)a.rb == b.rb) return;
            int t = 1 - axis;
            float depth = Get(a.half, axis) + Get(b.half, axis) - Math.Abs(Get(a.center, axis) - Get(b.center, axis));
            float side = Get(a.half, t) + Get(b.half, t) - Math.Abs(Get(a.center, t) - Get(b.center, t));
            float wa = InvMass(a.rb, axis), wb = InvMass(b.rb, axis);
            if (depth <= 0f || side <= Epsilon || (axis == 1 ? depth > side : depth >= side) || wa + wb == 0f) return;
            float n = Get(a.center, axis) < Get(b.center, axis) ? -1f : 1f;
            Move(shapes, a.rb, axis, n * depth * wa / (wa + wb));
            Move(shapes, b.rb, axis, -n * depth * wb / (wa + wb));

            Vector2 va = a.rb.velocity, vb = b.rb != null ? b.rb.velocity : Vector2.zero;
            float jn = (Get(va, axis) - Get(vb, axis)) / (wa + wb);
            // The approach speed along the axis is removed entirely, and the material's
            // bounciness, which Unity applies, is not read here.
            if (jn * n >= 0f) return;
            va = With(va, axis, Get(va, axis) - wa * jn);
            vb = With(vb, axis, Get(vb, axis) + wb * jn);
            float ta = InvMass(a.rb, t), tb = InvMass(b.rb, t);
            if (axis == 1 && n > 0f && a.c is CircleCollider2D && !a.rb.freezeRotation)     // rolls on what it rests on: no sliding friction
                a.rb.angularVelocity = -(va.x - vb.x) / a.half.x * Mathf.Rad2Deg;
            else if (ta + tb > 0f)
            {
                float limit = (float)Math.Sqrt(Friction(a) * Friction(b)) * Math.Abs(jn);
                float jt = Math.Max(-limit, Math.Min(limit, (Get(va, t) - Get(vb, t)) / (ta + tb)));
                va = With(va, t, Get(va, t) - ta * jt);
                vb = With(vb, t, Get(vb, t) + tb * jt);
            }
            a.rb.velocity = va;
            if (wb > 0f || tb > 0f) b.rb.velocity = vb;
        }

        // On the contact face: the top (or right side) of the lower (or left) box, mid-way along the overlap.
        static Vector2 ContactPoint(Shape a, Shape b, int axis)
        {
            int t = 1 - axis;
            float lo = Math.Max(Get(a.center, t) - Get(a.half, t), Get(b.center, t) - Get(b.half, t));
            float hi = Math.Min(Get(a.center, t) + Get(a.half, t), Get(b.center, t) + Get(b.half, t));
            float face = Math.Min(Get(a.center, axis) + Get(a.half, axis), Get(b.center, axis) + Get(b.half, axis));
            return With(With(Vector2.zero, t, (lo + hi) / 2f), axis, face);
        }

        static Pair Find(List<Pair> list, Pair p)
        {
            return list.Find(q => q.trigger == p.trigger
                && (((object)q.a.c == p.a.c && (object)q.b.c == p.b.c) || ((object)q.a.c == p.b.c && (object)q.b.c == p.a.c)));
        }

        static void Send(Pair p, string phase)
        {
            string message = (p.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Deliver(p.a, p.b, message, p);
            Deliver(p.b, p.a, message, p);
        }

        // To the collider's object and, if different, its rigidbody's object (as Unity does).
        static void Deliver(Shape self, Shape other, string message, Pair p)
        {
            if (self.c == null) return;
            object arg = p.trigger ? (object)other.c
                : new Collision2D(other.c, other.rb, new[] { new ContactPoint2D(p.point, self.rb) });
            GameObject go = self.c.gameObject;
            Engine.SendMessage(go, message, arg);
            if (self.rb != null && self.rb.gameObject != go) Engine.SendMessage(self.rb.gameObject, message, arg);
        }
    }
}
