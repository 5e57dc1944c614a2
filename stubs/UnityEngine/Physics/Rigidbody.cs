// Stand-in for Unity (physics): a rigid body; forces queue up and Physics.Simulate integrates them.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 _centerOfMass;
        bool _centerOfMassSet;
        internal Vector3 _accel, _dv, _angAccel, _dw, _push;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>
        /// Reads and writes go straight to the Transform, so a new value shows at once, unlike
        /// Unity, where a set Rigidbody position reaches the Transform only after the next physics
        /// step.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        // Unset, the centre of mass is the volume-weighted centre of the colliders on this GameObject.
        public Vector3 centerOfMass
        {
            get
            {
                if (_centerOfMassSet)
                {
                    return _centerOfMass;
                }
                Vector3 sum = Vector3.zero;
                float volume = 0f;
                foreach (Collider c in GetComponents<Collider>())
                {
                    float v = Math.Max(c.LocalVolume, 1e-6f);
                    sum += c.LocalCenter * v;
                    volume += v;
                }
                return volume > 0f ? sum / volume : Vector3.zero;
            }
            set
            {
                _centerOfMass = value;
                _centerOfMassSet = true;
            }
        }

        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _accel += force / mass; break;
                case ForceMode.Acceleration: _accel += force; break;
                case ForceMode.Impulse: _dv += force / mass; break;
                default: _dv += force; break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _angAccel += torque / Inertia(); break;
                case ForceMode.Acceleration: _angAccel += torque; break;
                case ForceMode.Impulse: _dw += torque / Inertia(); break;
                default: _dw += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddRelativeTorque(new Vector3(x, y, z), mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // Linear fall-off to zero at explosionRadius (no fall-off when the radius is 0), pushed from a point
        // lowered by upwardsModifier.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 com = worldCenterOfMass;
            float distance = (com - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            Vector3 dir = com - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        // A scalar inertia from the size of the colliders on this GameObject (about that of a box of that size).
        float Inertia()
        {
            // One scalar stands in for Unity's per-axis inertia tensor. Box, sphere and capsule
            // colliders give half-extents, and other colliders count as zero. Collider centre and
            // rotation are ignored. For example, a 2x2x2 box at scale 1 with mass 1 gives 0.22 * 3
            // = 0.66.
            Vector3 s = transform.lossyScale;
            float sum = 0f;
            foreach (Collider c in GetComponents<Collider>())
            {
                Vector3 e = c is BoxCollider box ? box.size * 0.5f
                    : c is SphereCollider sphere ? Vector3.one * sphere.radius
                    : c is CapsuleCollider capsule ? new Vector3(capsule.radius, capsule.height * 0.5f, capsule.radius)
                    : Vector3.zero;
                sum = Math.Max(sum, Vector3.Scale(e, s).sqrMagnitude);
            }
            return mass * Math.Max(0.22f * sum, 0.001f);
        }

        internal bool IsDynamic => !isKinematic;

        internal void ClearForces()
        {
            _accel = _dv = _angAccel = _dw = Vector3.zero;
        }

        internal Vector3 Freeze(Vector3 v, bool rotationAxes)
        {
            int bits = (int)constraints >> (rotationAxes ? 4 : 1);
            if ((bits & 1) != 0)
            {
                v.x = 0f;
            }
            if ((bits & 2) != 0)
            {
                v.y = 0f;
            }
            if ((bits & 4) != 0)
            {
                v.z = 0f;
            }
            return v;
        }
    }
}
