// Stand-in for Unity's 2D joints (data only, nothing is simulated) and PhysicsMaterial2D (the step uses its friction).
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
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class FixedJoint2D : AnchoredJoint2D { }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public float jointAngle
        {
            get { return transform.eulerAngles.z - (connectedBody != null ? connectedBody.transform.eulerAngles.z : 0f); }
        }
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance = true;
        public float distance = 1f;
    }

    public class SpringJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance = true;
        public float distance = 1f;
    }

    public class SliderJoint2D : AnchoredJoint2D
    {
        public float angle;
        public bool autoConfigureAngle = true;
    }

    public class FrictionJoint2D : AnchoredJoint2D
    {
        public float maxForce;
        public float maxTorque;
    }
}
