// Stand-in for the engine's physics, plain: box colliders, falling and resting bodies, triggers, raycasts; not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no VelocityChange member, unlike Unity's ForceMode, which has it with value 2.
    /// A value cast to 2 still falls to AddForce's default case, which adds the force unscaled.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }

    public class Collider : Component
    {
        internal int uid;
        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest ancestor.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; !(t is null); t = t.p)
                {
                    var body = t.go.GetComponent<Rigidbody>();
                    if (!(body is null))
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal override void Attached()
        {
            uid = ++Physics.nextUid;
            Physics.colliders.Add(this);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        internal List<Collider> contacts = new List<Collider>();
        public Vector3 velocity { get; set; }
        /// <summary>
        /// No step in this stub reads angularVelocity, so bodies never turn, unlike Unity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // Force and Acceleration act over one fixed step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;
            // As in the engine, forces wait for the next physics step: velocity read or set in
            // FixedUpdate does not include them yet.
            switch (mode)
            {
                case ForceMode.Force:
                    pending += force * (dt / mass);
                    break;
                case ForceMode.Acceleration:
                    pending += force * dt;
                    break;
                case ForceMode.Impulse:
                    pending += force / mass;
                    break;
                default:
                    pending += force;
                    break;
            }
        }

        internal Vector3 pending;

        internal override void Attached()
        {
            contacts = new List<Collider>();
            Physics.bodies.Add(this);
        }
    }

    public class Collision
    {
        internal Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This always gives the collider's own transform, unlike Unity, which gives the attached
        /// Rigidbody's transform when there is one.
        /// </summary>
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        const float Skin = 0.01f, Tolerance = 0.3f;
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static int nextUid;
        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Clear()
        {
            colliders.Clear();
            bodies.Clear();
            overlapping.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static bool Live(Component c)
        {
            return !c.destroyed && !c.go.isAsset && c.go.activeInHierarchy;
        }

        static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        // World centre, rotation and half extents of a box.
        static void Geometry(BoxCollider b, out Vector3 center, out Quaternion rotation, out Vector3 half)
        {
            var t = b.transform;
            center = t.TransformPoint(b.center);
            rotation = t.rotation;
            half = Abs(Vector3.Scale(b.size, t.lossyScale)) * 0.5f;
        }

        // Axis box at the object's world position, rotation ignored (bodies and their children).
        static void AxisBox(BoxCollider b, out Vector3 min, out Vector3 max)
        {
            var t = b.transform;
            var s = t.lossyScale;
            var c = t.position + Vector3.Scale(b.center, s);
            var h = Abs(Vector3.Scale(b.size, s)) * 0.5f;
            min = c - h;
            max = c + h;
        }

        // Axis-aligned bounds of a possibly rotated box.
        static void Bounds(BoxCollider b, out Vector3 min, out Vector3 max)
        {
            Geometry(b, out var c, out var r, out var h);
            Vector3 ax = Abs(r * Vector3.right) * h.x, ay = Abs(r * Vector3.up) * h.y, az = Abs(r * Vector3.forward) * h.z;
            var e = ax + ay + az;
            min = c - e;
            max = c + e;
        }

        // The plane of the box's upward face: the rotated axis pointing most upward. Its height at (x, z)
        // is the plane's; the result tells whether (x, z) lies on the face.
        static bool TopFace(BoxCollider b, float x, float z, float prevX, float prevZ, out float height, out float prevHeight, out Vector3 normal)
        {
            Geometry(b, out var c, out var r, out var h);
            Vector3[] axes = { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            int k = 0;
            for (int i = 1; i < 3; i++)
            {
                if (Math.Abs(axes[i].y) > Math.Abs(axes[k].y))
                {
                    k = i;
                }
            }
            normal = axes[k].y < 0 ? -axes[k] : axes[k];
            height = prevHeight = 0f;
            if (normal.y < 1e-3f)
            {
                return false;
            }
            var top = c + normal * Axis(h, k);
            height = top.y - (normal.x * (x - top.x) + normal.z * (z - top.z)) / normal.y;
            prevHeight = top.y - (normal.x * (prevX - top.x) + normal.z * (prevZ - top.z)) / normal.y;
            var d = new Vector3(x, height, z) - c;
            for (int i = 0; i < 3; i++)
            {
                if (i != k && Math.Abs(Vector3.Dot(d, axes[i])) > Axis(h, i) + 1e-4f)
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsStatic(Collider c)
        {
            return c is BoxCollider && !c.isTrigger && Live(c) && c.attachedRigidbody is null;
        }

        internal static void Step(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            var statics = colliders.Where(IsStatic).Cast<BoxCollider>().ToArray();
            foreach (var body in bodies.ToArray())
            {
                if (Live(body))
                {
                    Move(body, dt, statics);
                }
            }
            Triggers();
        }

        /// <summary>
        /// Bodies only land on the upward faces of non-trigger boxes that have no Rigidbody, so
        /// they pass through box sides and through other bodies, unlike Unity. Collision messages
        /// go only to the body's object, while Unity also sends them to the other collider's
        /// object.
        /// </summary>
        static void Move(Rigidbody body, float dt, BoxCollider[] statics)
        {
            var now = new List<Collider>();
            if (!body.isKinematic)
            {
                var t = body.transform;
                var own = body.go.components.OfType<BoxCollider>().FirstOrDefault(c => !c.isTrigger && !c.destroyed);
                var v = body.velocity + body.pending;
                body.pending = Vector3.zero;
                if (body.useGravity)
                {
                    v += gravity * dt;
                }
                var prev = t.position;
                var pos = prev + v * dt;
                if (own != null)
                {
                    var s = t.lossyScale;
                    float offset = own.center.y * s.y - Math.Abs(own.size.y * s.y) * 0.5f;
                    float bottom = pos.y + offset, prevBottom = prev.y + offset;
                    float best = float.NegativeInfinity;
                    var faces = new List<(BoxCollider box, float height, Vector3 normal)>();
                    foreach (var box in statics)
                    {
                        if (TopFace(box, pos.x, pos.z, prev.x, prev.z, out float h, out float ph, out var n)
                            && bottom <= h + Skin && prevBottom >= ph - Tolerance)
                        {
                            faces.Add((box, h, n));
                            best = Math.Max(best, h);
                        }
                    }
                    foreach (var (box, h, n) in faces)
                    {
                        if (h < best - Skin)
                        {
                            continue;
                        }
                        now.Add(box);
                        if (h == best)
                        {
                            // Rest on the face; the vertical speed follows the slope so a ramp launches.
                            if (bottom < h)
                            {
                                pos.y += h - bottom;
                            }
                            float slopeSpeed = -(n.x * v.x + n.z * v.z) / n.y;
                            if (v.y < slopeSpeed)
                            {
                                v.y = slopeSpeed;
                            }
                        }
                    }
                }
                body.velocity = v;
                t.position = pos;
            }
            var before = body.contacts;
            body.contacts = now;
            foreach (var c in now)
            {
                Engine.SendToObject(body.go, before.Contains(c) ? "OnCollisionStay" : "OnCollisionEnter", new Collision(c));
            }
            foreach (var c in before)
            {
                if (!now.Contains(c) && !c.destroyed)
                {
                    Engine.SendToObject(body.go, "OnCollisionExit", new Collision(c));
                }
            }
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; !(t is null); t = t.p)
            {
                if (ReferenceEquals(t, root))
                {
                    return true;
                }
            }
            return false;
        }

        // OnTriggerEnter once when a box of a body's hierarchy starts to overlap another box, either a trigger.
        static void Triggers()
        {
            // Only OnTriggerEnter is ever sent, so pairs that keep or stop overlapping give no
            // OnTriggerStay or OnTriggerExit, unlike Unity.
            var boxes = colliders.OfType<BoxCollider>().Where(Live).ToArray();
            var bounds = new Dictionary<BoxCollider, (Vector3 min, Vector3 max)>();
            foreach (var b in boxes)
            {
                Bounds(b, out var min, out var max);
                bounds[b] = (min, max);
            }
            var now = new HashSet<(Collider, Collider)>();
            var started = new List<(BoxCollider a, BoxCollider b)>();
            foreach (var body in bodies.Where(Live).ToArray())
            {
                var mine = boxes.Where(b => IsUnder(b.transform, body.transform)).ToArray();
                foreach (var a in mine)
                {
                    // A body's boxes are tested unrotated against the other box's axis-aligned
                    // bounds, so rotated boxes can report overlaps that Unity's exact shape tests
                    // would not.
                    AxisBox(a, out var amin, out var amax);
                    foreach (var o in boxes)
                    {
                        if ((!a.isTrigger && !o.isTrigger) || IsUnder(o.transform, body.transform))
                        {
                            continue;
                        }
                        var (omin, omax) = bounds[o];
                        if (amin.x > omax.x || omin.x > amax.x || amin.y > omax.y || omin.y > amax.y || amin.z > omax.z || omin.z > amax.z)
                        {
                            continue;
                        }
                        var key = a.uid < o.uid ? (a, (Collider)o) : (o, (Collider)a);
                        if (now.Add(key) && !overlapping.Contains(key))
                        {
                            started.Add((a, o));
                        }
                    }
                }
            }
            overlapping = now;
            foreach (var (a, o) in started)
            {
                Notify(a, o);
                Notify(o, a);
            }
        }

        static void Notify(Collider self, Collider other)
        {
            Engine.SendToObject(self.go, "OnTriggerEnter", other);
            var body = self.attachedRigidbody;
            if (!(body is null) && !ReferenceEquals(body.go, self.go))
            {
                Engine.SendToObject(body.go, "OnTriggerEnter", other);
            }
        }

        // Nearest non-trigger box hit by the ray; boxes holding the origin are skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            // Trigger boxes are skipped, unlike Unity, whose default settings let raycasts hit
            // triggers.
            foreach (var b in colliders.OfType<BoxCollider>().Where(c => !c.isTrigger && Live(c)).ToArray())
            {
                Geometry(b, out var c, out var r, out var h);
                var inv = Quaternion.Inverse(r);
                Vector3 o = inv * (origin - c), d = inv * dir;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                float sign = 0f;
                bool miss = false, inside = true;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = Axis(o, i), di = Axis(d, i), hi = Axis(h, i);
                    inside &= Math.Abs(oi) <= hi;
                    if (Math.Abs(di) < 1e-9f)
                    {
                        miss = Math.Abs(oi) > hi;
                        continue;
                    }
                    float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > tmin)
                    {
                        tmin = t1;
                        axis = i;
                        sign = di > 0 ? -1f : 1f;
                    }
                    tmax = Math.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || inside || axis < 0 || tmin < 0 || tmin > best)
                {
                    continue;
                }
                var local = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
                best = tmin;
                hit = true;
                hitInfo = new RaycastHit { point = origin + dir * tmin, normal = r * (local * sign), distance = tmin, collider = b };
            }
            return hit;
        }
    }
}
