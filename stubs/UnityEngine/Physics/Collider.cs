// Stand-in for Unity (physics): colliders as plain shapes (box as its world bounds, sphere, capsule).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public virtual Vector3 ClosestPoint(Vector3 position)
        {
            return GetShape().ClosestPoint(position);
        }

        internal virtual Shape GetShape()
        {
            return Shape.Box(transform.position, Vector3.zero);
        }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual float LocalVolume => 0f;

        internal static float MaxAbs(float a, float b)
        {
            return Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override float LocalVolume => Math.Abs(size.x * size.y * size.z);

        internal override Shape GetShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            Quaternion q = t.rotation;
            Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
            Vector3 w = new Vector3(
                Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
            return Shape.Box(t.TransformPoint(center), w);
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position) - center;
            Vector3 h = size * 0.5f;
            Vector3 c = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return c == local ? position : transform.TransformPoint(center + c);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter => center;
        internal override float LocalVolume => 4.19f * radius * radius * radius;

        internal override Shape GetShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            return Shape.Sphere(t.TransformPoint(center), radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Vector3 LocalCenter => center;
        internal override float LocalVolume => 3.14f * radius * radius * Math.Max(height, 2f * radius);

        internal override Shape GetShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = Math.Abs(s[direction]);
            float across = direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z);
            float r = radius * across;
            float half = Math.Max(0f, height * 0.5f * along - r);
            Vector3 c = t.TransformPoint(center);
            Vector3 d = t.rotation * axis * half;
            return Shape.Capsule(c - d, c + d, r);
        }
    }

    // A collider's world shape for one test: box (axis-aligned: a = center, b = half extents), sphere (a, r),
    // capsule (segment a-b, r); min/max are its bounds.
    internal struct Shape
    {
        public int kind;
        public Vector3 a, b, min, max;
        public float r;

        public static Shape Box(Vector3 center, Vector3 half)
        {
            return new Shape { kind = 0, a = center, b = half, min = center - half, max = center + half };
        }

        public static Shape Sphere(Vector3 center, float r)
        {
            Vector3 e = new Vector3(r, r, r);
            return new Shape { kind = 1, a = center, r = r, min = center - e, max = center + e };
        }

        public static Shape Capsule(Vector3 a, Vector3 b, float r)
        {
            Vector3 e = new Vector3(r, r, r);
            return new Shape { kind = 2, a = a, b = b, r = r, min = Vector3.Min(a, b) - e, max = Vector3.Max(a, b) + e };
        }

        public Vector3 Center => (min + max) * 0.5f;

        public Shape Shifted(Vector3 d)
        {
            Shape s = this;
            s.a += d;
            if (kind == 2)
            {
                s.b += d;
            }
            s.min += d;
            s.max += d;
            return s;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (kind == 0)
            {
                return Vector3.Min(Vector3.Max(p, min), max);
            }
            Vector3 c = kind == 1 ? a : Segment(a, b, p);
            Vector3 d = p - c;
            float m = d.magnitude;
            return m <= r ? p : c + d * (r / m);
        }

        public bool OverlapsSphere(Vector3 p, float radius)
        {
            return (ClosestPoint(p) - p).sqrMagnitude <= radius * radius;
        }

        public bool OverlapsBounds(Vector3 lo, Vector3 hi)
        {
            if (min.x > hi.x || max.x < lo.x || min.y > hi.y || max.y < lo.y || min.z > hi.z || max.z < lo.z)
            {
                return false;
            }
            if (kind == 1)
            {
                Vector3 c = Vector3.Min(Vector3.Max(a, lo), hi);
                return (c - a).sqrMagnitude <= r * r;
            }
            // A capsule counts as overlapping as soon as its bounds meet the query box, so
            // OverlapBox can report capsules that Unity's exact shape test would leave out.
            return true;
        }

        // Ray (unit direction d) against this shape grown by radius; a start inside the shape is no hit, like Unity.
        public bool Raycast(Vector3 o, Vector3 d, float radius, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            if (kind == 0)
            {
                // A sphere cast against a box tests the box bounds grown by the radius on every
                // side, so near edges and corners it can hit where Unity's swept sphere would pass
                // by.
                return RayBox(o, d, min - new Vector3(radius, radius, radius), max + new Vector3(radius, radius, radius), out t, out n);
            }
            float rr = r + radius;
            if (kind == 1)
            {
                if (!RaySphere(o, d, a, rr, out t))
                {
                    return false;
                }
                n = (o + d * t - a) / rr;
                return true;
            }
            if ((Segment(a, b, o) - o).sqrMagnitude <= rr * rr)
            {
                return false;
            }
            t = float.PositiveInfinity;
            if (RaySphere(o, d, a, rr, out float ta))
            {
                t = ta;
            }
            if (RaySphere(o, d, b, rr, out float tb) && tb < t)
            {
                t = tb;
            }
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = ab / len, oa = o - a;
                Vector3 dp = d - u * Vector3.Dot(d, u), op = oa - u * Vector3.Dot(oa, u);
                float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - rr * rr;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-9f && disc >= 0f)
                {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / qa;
                    float y = Vector3.Dot(oa + d * tc, u);
                    if (tc >= 0f && y >= 0f && y <= len && tc < t)
                    {
                        t = tc;
                    }
                }
            }
            if (float.IsPositiveInfinity(t))
            {
                return false;
            }
            Vector3 p = o + d * t;
            n = (p - Segment(a, b, p)).normalized;
            return true;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - cc;
            if (cc <= 0f || disc < 0f)
            {
                return false;
            }
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0f;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t, out Vector3 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        t = 0f;
                        n = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1f;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                    sign = s;
                }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            n = Vector3.zero;
            if (axis < 0 || tmin < 0f || tmin > tmax)
            {
                return false;
            }
            n[axis] = sign;
            return true;
        }

        public static Vector3 Segment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
    }
}
