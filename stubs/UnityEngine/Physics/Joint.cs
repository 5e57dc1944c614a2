// Stand-in for Unity (physics): joints that hold their connected body at the anchor until broken.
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
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public bool enableCollision { get; set; }

        internal virtual float LinearSlack => 0f;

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
        public Quaternion targetRotation { get; set; } = Quaternion.identity;
        public Vector3 targetPosition { get; set; }

        // Limited linear motion lets the anchors part by up to linearLimit.limit; anything else is held together.
        internal override float LinearSlack =>
            xMotion != ConfigurableJointMotion.Locked && yMotion != ConfigurableJointMotion.Locked && zMotion != ConfigurableJointMotion.Locked
            && (xMotion == ConfigurableJointMotion.Limited || yMotion == ConfigurableJointMotion.Limited || zMotion == ConfigurableJointMotion.Limited)
                ? linearLimit.limit : 0f;
    }
}
