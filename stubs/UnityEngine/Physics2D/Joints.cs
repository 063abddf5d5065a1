// Stand-in for Unity's 2D joints (the physics step lets each act on its connected body's velocity) and PhysicsMaterial2D
// (the step uses its friction).
using System;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D() { }

        public PhysicsMaterial2D(string name)
        {
            this.name = name;
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;

        // The velocity of the joint's own body, or the world's (zero) where it has none.
        internal Vector2 BaseVelocity
        {
            get { Rigidbody2D rb = GetComponent<Rigidbody2D>(); return rb != null ? rb.velocity : Vector2.zero; }
        }

        // Called in the physics step, after gravity, while enabled with a dynamic connected body.
        internal virtual void Act(float dt) { }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    // Keeps the connected body at its offset in this joint's frame, as it was when first joined.
    public class FixedJoint2D : AnchoredJoint2D
    {
        [NonSerialized] Rigidbody2D m_Joined;
        [NonSerialized] Vector3 m_Offset;

        internal override void Act(float dt)
        {
            if (m_Joined != connectedBody) { m_Joined = connectedBody; m_Offset = transform.InverseTransformPoint(connectedBody.transform.position); }
            connectedBody.velocity = (Vector2)(transform.TransformPoint(m_Offset) - connectedBody.transform.position) / dt;
        }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        [NonSerialized] float m_Last, m_Angle;

        // Continuous: adds up the turn since the last read (each read sees less than half a turn), no wrap at 360.
        public float jointAngle
        {
            get
            {
                float angle = transform.eulerAngles.z - (connectedBody != null ? connectedBody.transform.eulerAngles.z : 0f);
                float turn = ((angle - m_Last) % 360f + 540f) % 360f - 180f;
                m_Last = angle;
                m_Angle += turn;
                return m_Angle;
            }
        }
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance = true;
        public float distance = 1f;
    }

    // A damped spring (stiffness and damping fixed here: nothing sets them) toward distance from this joint.
    public class SpringJoint2D : AnchoredJoint2D
    {
        const float Stiffness = 400f, Damping = 20f;

        public bool autoConfigureDistance = true;
        public float distance = 1f;

        internal override void Act(float dt)
        {
            Vector2 d = connectedBody.transform.position - transform.position;
            float length = d.magnitude;
            if (length == 0f) return;
            Vector2 axis = d / length;
            float speed = Vector2.Dot(connectedBody.velocity - BaseVelocity, axis);
            connectedBody.velocity -= axis * ((Stiffness * (length - distance) + Damping * speed) * dt);
        }
    }

    public class SliderJoint2D : AnchoredJoint2D
    {
        public float angle;
        public bool autoConfigureAngle = true;

        // Keeps only the relative motion along the angle (turned with this joint's object).
        internal override void Act(float dt)
        {
            float a = (angle + transform.eulerAngles.z) * Mathf.Deg2Rad;
            Vector2 axis = new Vector2(Mathf.Cos(a), Mathf.Sin(a)), v = BaseVelocity;
            connectedBody.velocity = v + axis * Vector2.Dot(connectedBody.velocity - v, axis);
        }
    }

    public class FrictionJoint2D : AnchoredJoint2D
    {
        public float maxForce;
        public float maxTorque;

        // Slows the relative motion by at most maxForce.
        internal override void Act(float dt)
        {
            Vector2 v = BaseVelocity, relative = connectedBody.velocity - v;
            float slowed = Math.Max(0f, relative.magnitude - maxForce * dt / connectedBody.mass);
            connectedBody.velocity = v + relative.normalized * slowed;
        }
    }
}
