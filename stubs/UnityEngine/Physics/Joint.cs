// Stand-in for Unity (physics): joints that hold their connected body at the anchor until broken; a configurable
// joint's angular drive turns its body back to its first pose relative to the connected body.
namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        Rigidbody _connectedBody;
        Vector3 _anchor;
        Vector3 _connectedAnchor;
        bool _autoConfigure = true;
        bool _configured;
        internal bool _broken;

        public Rigidbody connectedBody
        {
            get { return _connectedBody; }
            set
            {
                _connectedBody = value;
                _configured = false;
            }
        }

        public Vector3 anchor
        {
            get { return _anchor; }
            set
            {
                _anchor = value;
                _configured = false;
            }
        }

        // With autoConfigureConnectedAnchor the connected anchor is taken from the pose when first needed
        // after the anchor or the connected body changed.
        public Vector3 connectedAnchor
        {
            get
            {
                Configure();
                return _connectedAnchor;
            }
            set { _connectedAnchor = value; }
        }

        public bool autoConfigureConnectedAnchor
        {
            get { return _autoConfigure; }
            set
            {
                Configure();
                _autoConfigure = value;
            }
        }

        public float breakForce { get; set; } = float.PositiveInfinity;
        public bool enableCollision { get; set; }

        internal virtual float LinearSlack => 0f;

        internal virtual void DriveRotation(float dt)
        {
        }

        internal void Configure()
        {
            if (!_autoConfigure || _configured || gameObject is null)
            {
                return;
            }
            Vector3 world = transform.TransformPoint(_anchor);
            _connectedAnchor = _connectedBody != null ? _connectedBody.transform.InverseTransformPoint(world) : world;
            _configured = true;
        }
    }

    public class ConfigurableJoint : Joint
    {
        static JointDrive Drive => new JointDrive { maximumForce = float.MaxValue };

        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public JointDrive xDrive { get; set; } = Drive;
        public JointDrive yDrive { get; set; } = Drive;
        public JointDrive zDrive { get; set; } = Drive;
        public JointDrive angularXDrive { get; set; } = Drive;
        public JointDrive angularYZDrive { get; set; } = Drive;
        public SoftJointLimit linearLimit { get; set; }
        Quaternion? _pose;

        // As strongly as the spring (which the game scales per movement state).
        internal override void DriveRotation(float dt)
        {
            if (connectedBody == null)
            {
                return;
            }
            Quaternion parent = connectedBody.transform.rotation;
            _pose ??= Quaternion.Inverse(parent) * transform.rotation;
            float t = Mathf.Clamp01(angularXDrive.positionSpring * 0.05f * dt);
            transform.rotation = Quaternion.Slerp(transform.rotation, parent * _pose.Value, t);
            GetComponent<Rigidbody>().angularVelocity *= 1f - t;
        }

        // Limited linear motion lets the anchors part by up to linearLimit.limit; anything else is held together.
        internal override float LinearSlack =>
            xMotion != ConfigurableJointMotion.Locked && yMotion != ConfigurableJointMotion.Locked && zMotion != ConfigurableJointMotion.Locked
            && (xMotion == ConfigurableJointMotion.Limited || yMotion == ConfigurableJointMotion.Limited || zMotion == ConfigurableJointMotion.Limited)
                ? linearLimit.limit : 0f;
    }
}
