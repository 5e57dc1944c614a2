// Stand-in for Unity (physics): queries against collider shapes, and Simulate, the plain fixed step that moves bodies.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        const float Skin = 0.01f;
        const float Inf = float.PositiveInfinity;

        static readonly HashSet<Pair> _ignored = new HashSet<Pair>();
        static readonly HashSet<Pair> _linked = new HashSet<Pair>();
        static HashSet<Pair> _touching = new HashSet<Pair>();
        static HashSet<Pair> _touchingNext = new HashSet<Pair>();
        static readonly List<(GameObject target, string message, object arg)> _messages = new List<(GameObject, string, object)>();
        static Collider[] _cols = new Collider[0];
        static Shape[] _shapes = new Shape[0];
        static Rigidbody[] _bodies = new Rigidbody[0];
        static Vector3[] _vel = new Vector3[0];
        static float[] _keys = new float[0];
        static int[] _order = new int[0];
        static int _steps;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            if (ignore)
            {
                _ignored.Add(new Pair(collider1, collider2));
            }
            else
            {
                _ignored.Remove(new Pair(collider1, collider2));
            }
        }

        // Queries

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Accepts(c, layerMask, queryTriggerInteraction) && c.GetShape().OverlapsSphere(position, radius))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Accepts(c, layerMask, queryTriggerInteraction) && c.GetShape().OverlapsSphere(position, radius))
                {
                    return true;
                }
            }
            return false;
        }

        // The box is tested by its world bounds (exact when axis-aligned).
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            Vector3 e = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Accepts(c, layerMask, queryTriggerInteraction) && c.GetShape().OverlapsBounds(center - e, center + e))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction query)
        {
            if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
            {
                return false;
            }
            return !c.isTrigger || query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default;
            float length = direction.magnitude;
            if (length < 1e-9f)
            {
                return false;
            }
            Vector3 d = direction / length;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Accepts(c, layerMask, query) && c.GetShape().Raycast(origin, d, radius, out float t, out Vector3 n) && t <= maxDistance)
                {
                    maxDistance = t;
                    found = true;
                    hitInfo = new RaycastHit(c, origin + d * t - n * radius, n, t);
                }
            }
            return found;
        }

        // The fixed step (the player loop calls it after FixedUpdate)

        public static void Simulate(float step)
        {
            if (step <= 0f)
            {
                return;
            }
            Integrate(Object.FindObjectsOfType<Rigidbody>(), step);
            SolveJoints(Object.FindObjectsOfType<Joint>(), step);
            Collide();
            if (++_steps % 500 == 0)
            {
                _ignored.RemoveWhere(p => p.Dead);
            }
            // Besides OnJointBreak, this stub queues only OnTriggerEnter and OnCollisionEnter, so
            // the Stay and Exit messages that Unity sends never arrive.
            foreach (var (target, message, arg) in _messages.ToArray())
            {
                if (target != null)
                {
                    target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
            _messages.Clear();
        }

        static void Integrate(Rigidbody[] bodies, float dt)
        {
            var moves = new List<(int depth, Transform t, Vector3 position, Quaternion rotation)>(bodies.Length);
            foreach (Rigidbody rb in bodies)
            {
                if (!rb.IsDynamic)
                {
                    rb.ClearForces();
                    continue;
                }
                Vector3 v = rb.velocity + rb._accel * dt + rb._dv;
                if (rb.useGravity)
                {
                    v += gravity * dt;
                }
                v = rb.Freeze(v * Mathf.Clamp01(1f - rb.drag * dt), false);
                Vector3 w = (rb.angularVelocity + rb._angAccel * dt + rb._dw) * Mathf.Clamp01(1f - rb.angularDrag * dt);
                if (w.magnitude > rb.maxAngularVelocity)
                {
                    w = w.normalized * rb.maxAngularVelocity;
                }
                w = rb.Freeze(w, true);
                rb.velocity = v;
                rb.angularVelocity = w;
                rb.ClearForces();
                Transform t = rb.transform;
                Quaternion rotation = t.rotation;
                float angle = w.magnitude * dt;
                if (angle > 1e-7f)
                {
                    rotation = Quaternion.Normalize(Quaternion.AngleAxis(angle * Mathf.Rad2Deg, w / w.magnitude) * rotation);
                }
                int depth = 0;
                for (Transform p = t.parent; p != null; p = p.parent)
                {
                    depth++;
                }
                moves.Add((depth, t, t.position + v * dt, rotation));
            }
            // Bodies move in world space: parents first, so that a child body's own pose is written last.
            moves.Sort((x, y) => x.depth.CompareTo(y.depth));
            foreach (var m in moves)
            {
                m.t.SetPositionAndRotation(m.position, m.rotation);
            }
        }

        /// <summary>
        /// Per-axis linear motion collapses into one slack distance, and the angular motion
        /// settings are not enforced as limits, unlike Unity's per-axis joint limits.
        /// </summary>
        static void SolveJoints(Joint[] joints, float dt)
        {
            _linked.Clear();
            foreach (Joint joint in joints)
            {
                Rigidbody a = joint.GetComponent<Rigidbody>();
                if (joint._broken || a == null)
                {
                    continue;
                }
                joint.Configure();
                joint.DriveRotation(dt);
                Rigidbody b = joint.connectedBody;
                if (b == null)
                {
                    b = null;
                }
                else if (!joint.enableCollision)
                {
                    _linked.Add(new Pair(a, b));
                }
                float wa = a.IsDynamic ? 1f / a.mass : 0f;
                float wb = b != null && b.IsDynamic ? 1f / b.mass : 0f;
                if (wa + wb <= 0f)
                {
                    continue;
                }
                Vector3 worldA = joint.transform.TransformPoint(joint.anchor);
                Vector3 worldB = b != null ? b.transform.TransformPoint(joint.connectedAnchor) : joint.connectedAnchor;
                Vector3 delta = worldA - worldB;
                Vector3 vrel = a.velocity - (b != null ? b.velocity : Vector3.zero);
                float gap = delta.magnitude, slack = joint.LinearSlack;
                if (slack > 0f)
                {
                    if (gap <= slack)
                    {
                        continue;
                    }
                    Vector3 n = delta / gap;
                    delta = n * (gap - slack);
                    vrel = n * Math.Max(0f, Vector3.Dot(vrel, n));
                    gap -= slack;
                }
                float mu = 1f / (wa + wb);
                // The force compared with breakForce is estimated from the correction this step
                // needs: reduced mass times relative speed over dt, or reduced mass times gap over
                // dt squared, whichever is larger.
                float force = Math.Max(mu * vrel.magnitude / dt, mu * gap / (dt * dt));
                if (force > joint.breakForce)
                {
                    joint._broken = true;
                    _messages.Add((joint.gameObject, "OnJointBreak", force));
                    Object.Destroy(joint);
                    continue;
                }
                if (wa > 0f)
                {
                    a.transform.position += a.Freeze(-delta * (wa * mu), false);
                    a.velocity -= a.Freeze(vrel * (wa * mu), false);
                }
                if (wb > 0f)
                {
                    b.transform.position += b.Freeze(delta * (wb * mu), false);
                    b.velocity += b.Freeze(vrel * (wb * mu), false);
                }
            }
        }

        static void Collide()
        {
            Collider[] all = Object.FindObjectsOfType<Collider>();
            if (_cols.Length < all.Length)
            {
                int size = all.Length * 2;
                Array.Resize(ref _cols, size);
                Array.Resize(ref _shapes, size);
                Array.Resize(ref _bodies, size);
                Array.Resize(ref _vel, size);
                Array.Resize(ref _keys, size);
                Array.Resize(ref _order, size);
            }
            int count = 0;
            foreach (Collider c in all)
            {
                if (!c.enabled)
                {
                    continue;
                }
                Rigidbody rb = c.attachedRigidbody;
                if (rb == null)
                {
                    rb = null;
                }
                else
                {
                    rb._push = Vector3.zero;
                }
                _cols[count] = c;
                _bodies[count] = rb;
                _vel[count] = rb != null ? rb.velocity : Vector3.zero;
                _shapes[count] = c.GetShape();
                _keys[count] = _shapes[count].min.x;
                _order[count] = count;
                count++;
            }
            Array.Sort(_keys, _order, 0, count);
            for (int ii = 0; ii < count; ii++)
            {
                int i = _order[ii];
                Shape si = _shapes[i];
                for (int jj = ii + 1; jj < count; jj++)
                {
                    int j = _order[jj];
                    Shape sj = _shapes[j];
                    if (sj.min.x > si.max.x + Skin)
                    {
                        break;
                    }
                    if (sj.min.y > si.max.y + Skin || si.min.y > sj.max.y + Skin || sj.min.z > si.max.z + Skin || si.min.z > sj.max.z + Skin)
                    {
                        continue;
                    }
                    Contact(i, j);
                }
            }
            (_touching, _touchingNext) = (_touchingNext, _touching);
            _touchingNext.Clear();
            Array.Clear(_cols, 0, count);
            Array.Clear(_bodies, 0, count);
        }

        static void Contact(int i, int j)
        {
            Collider ci = _cols[i], cj = _cols[j];
            Rigidbody ri = _bodies[i], rj = _bodies[j];
            bool di = ri is object && ri.IsDynamic, dj = rj is object && rj.IsDynamic;
            if (ri is object && ReferenceEquals(ri, rj))
            {
                return;
            }
            bool trigger = ci.isTrigger || cj.isTrigger;
            if (trigger ? ri is null && rj is null : !di && !dj)
            {
                return;
            }
            if (_ignored.Count > 0 && _ignored.Contains(new Pair(ci, cj)))
            {
                return;
            }
            if (ri is object && rj is object && _linked.Count > 0 && _linked.Contains(new Pair(ri, rj)))
            {
                return;
            }
            Pair key = new Pair(ci, cj);
            _touchingNext.Add(key);
            bool isNew = !_touching.Contains(key);
            if (trigger)
            {
                if (isNew)
                {
                    Send(ci, ri, "OnTriggerEnter", cj);
                    Send(cj, rj, "OnTriggerEnter", ci);
                }
                return;
            }
            Shape si = ri is object ? _shapes[i].Shifted(ri._push) : _shapes[i];
            Shape sj = rj is object ? _shapes[j].Shifted(rj._push) : _shapes[j];
            Vector3 lo = Vector3.Max(si.min, sj.min), hi = Vector3.Min(si.max, sj.max);
            Vector3 overlap = hi - lo;
            // The contact normal is always a world axis, the one with the least bounds overlap,
            // and the contact point is the middle of that overlap; Unity reports the actual
            // surface normal and point.
            int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
            float depth = overlap[axis];
            Vector3 normal = Vector3.zero;
            normal[axis] = si.Center[axis] >= sj.Center[axis] ? 1f : -1f;
            if (isNew)
            {
                Vector3 point = (lo + hi) * 0.5f;
                Send(ci, ri, "OnCollisionEnter", new Collision(cj, rj, _vel[j] - _vel[i], new ContactPoint(point, normal, ci, cj, -depth)));
                Send(cj, rj, "OnCollisionEnter", new Collision(ci, ri, _vel[i] - _vel[j], new ContactPoint(point, -normal, cj, ci, -depth)));
            }
            // Only a dynamic body against a static or kinematic one is pushed apart here, so two
            // overlapping dynamic bodies get their Enter messages but no separation, unlike Unity,
            // which resolves both.
            if (depth > 0f && di != dj)
            {
                float friction = (Friction(ci) + Friction(cj)) * 0.5f;
                if (di)
                {
                    Push(ri, normal, depth, rj is object ? rj.velocity : Vector3.zero, friction);
                }
                else
                {
                    Push(rj, -normal, depth, ri is object ? ri.velocity : Vector3.zero, friction);
                }
            }
        }

        // Out along the normal; the velocity into the other side goes, and friction slows the sliding and spin.
        static void Push(Rigidbody rb, Vector3 normal, float depth, Vector3 otherVelocity, float friction)
        {
            Vector3 move = rb.Freeze(normal * depth, false);
            rb.transform.position += move;
            rb._push += move;
            Vector3 rel = rb.velocity - otherVelocity;
            float vn = Vector3.Dot(rel, normal);
            if (vn >= 0f)
            {
                return;
            }
            Vector3 tangent = rel - normal * vn;
            float speed = tangent.magnitude;
            if (speed > 0f)
            {
                tangent *= Math.Max(0f, speed + friction * vn) / speed;
            }
            // The velocity into the surface is dropped outright, so material bounciness, which
            // Unity applies, has no effect here.
            rb.velocity = rb.Freeze(otherVelocity + tangent, false);
            rb.angularVelocity *= Mathf.Clamp01(1f - friction * 0.5f);
        }

        static float Friction(Collider c)
        {
            PhysicMaterial m = c.sharedMaterial;
            return m != null ? m.dynamicFriction : 0.6f;
        }

        static void Send(Collider c, Rigidbody rb, string message, object arg)
        {
            _messages.Add((c.gameObject, message, arg));
            if (rb is object && !ReferenceEquals(rb.gameObject, c.gameObject))
            {
                _messages.Add((rb.gameObject, message, arg));
            }
        }

        readonly struct Pair : IEquatable<Pair>
        {
            readonly Object _a, _b;

            public Pair(Object a, Object b)
            {
                _a = a;
                _b = b;
            }

            public bool Dead => _a == null || _b == null;

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(_a, o._a) && ReferenceEquals(_b, o._b)) || (ReferenceEquals(_a, o._b) && ReferenceEquals(_b, o._a));
            }

            public override bool Equals(object o)
            {
                return o is Pair p && Equals(p);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(_a) ^ RuntimeHelpers.GetHashCode(_b);
            }
        }
    }
}
