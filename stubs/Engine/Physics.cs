// Stand-in for the Unity engine (no registry serves it): plain physics. Colliders with world
// bounds, trigger enter/stay/exit each fixed step, and a CharacterController that moves on flat
// ground (y = 0) and stops at solid colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        Vector3 ext;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            ext = size * 0.5f;
        }

        public Vector3 size
        {
            get { return ext * 2f; }
            set { ext = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return ext; }
            set { ext = value; }
        }

        public Vector3 min => center - ext;

        public Vector3 max => center + ext;

        public bool Contains(Vector3 point)
        {
            Vector3 a = min, b = max;
            return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
        }

        public bool Intersects(Bounds other)
        {
            Vector3 a = min, b = max, c = other.min, d = other.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public Vector3 ClosestPoint(Vector3 point) => Vector3.Min(Vector3.Max(point, min), max);

        internal static Bounds FromMinMax(Vector3 min, Vector3 max) => new Bounds((min + max) * 0.5f, max - min);
    }

    /// <summary>
    /// Collider derives from Component here and has no enabled flag, so every collider on an active
    /// object takes part in moves and triggers. Unity's Collider has enabled, and a disabled
    /// collider is ignored.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        public Bounds bounds => WorldBounds();

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // The axis-aligned box around the 8 rotated and scaled corners.
        internal override Bounds WorldBounds()
        {
            var t = transform;
            Vector3 min = t.TransformPoint(center), max = min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                var p = t.TransformPoint(center + Vector3.Scale(size, corner));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return Bounds.FromMinMax(min, max);
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        // An upright box around the capsule.
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float h = Math.Max(height * Math.Abs(s.y), 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        /// <summary>
        /// Unity's SimpleMove also applies gravity and returns whether the controller is grounded.
        /// Here the y speed is dropped, no gravity is added, and nothing is returned, so the
        /// controller only falls through Move.
        /// </summary>
        public void SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
        }

        // The bottom never goes below y = 0; the move stops where it would first overlap a solid
        // collider (not this object's own), which then gets reported by OnControllerColliderHit.
        public void Move(Vector3 motion)
        {
            // Unity's Move slides along the surfaces it hits and returns CollisionFlags. Here the
            // whole motion is cut short at the first hit, nothing is returned, and the y = 0 floor
            // is not a collider, so it never raises a hit message.
            var b = bounds;
            float bottom = b.min.y;
            if (bottom + motion.y < 0f)
            {
                motion.y = -bottom;
            }
            float hitT = 1f;
            Collider hit = null;
            Vector3 normal = Vector3.zero;
            foreach (var c in PhysicsWorld.Colliders())
            {
                if (c == this || c.isTrigger || PhysicsWorld.Related(go, c.go))
                {
                    continue;
                }
                var cb = c.bounds;
                if (Sweep(b.center, motion, cb.min - b.extents, cb.max + b.extents, out float t, out Vector3 n) && t < hitT)
                {
                    hitT = t;
                    hit = c;
                    normal = n;
                }
            }
            transform.position += motion * (hit != null ? hitT : 1f);
            if (hit != null)
            {
                var info = new ControllerColliderHit
                {
                    collider = hit,
                    point = hit.bounds.ClosestPoint(b.center + motion * hitT),
                    normal = normal,
                };
                Host.SendToObject(go, Host.Msg.OnControllerColliderHit, info);
            }
        }

        // When the box of half-size extents at o, moving by d, first overlaps the box [min, max]:
        // t in [0, 1). A box already overlapping at the start does not count.
        static bool Sweep(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
        {
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            t = 0f;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-7f)
                {
                    if (os[i] <= mins[i] || os[i] >= maxs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > enter)
                {
                    enter = t1;
                    axis = i;
                }
                exit = Math.Min(exit, t2);
            }
            if (axis < 0 || enter >= exit || enter < 0f || enter >= 1f)
            {
                return false;
            }
            t = enter;
            float s = -Math.Sign(ds[axis]);
            n = new Vector3(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f);
            return true;
        }
    }

    // Trigger bookkeeping, stepped by the Host once a frame.
    static class PhysicsWorld
    {
        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var g in Host.scene)
            {
                if (g.activeInHierarchy)
                {
                    foreach (var c in g.components)
                    {
                        if (c is Collider col)
                        {
                            list.Add(col);
                        }
                    }
                }
            }
            return list;
        }

        // Same object, or one's object above the other's.
        internal static bool Related(GameObject a, GameObject b)
        {
            for (var t = a.tr; t != null; t = t.parentTr)
            {
                if (t.go == b)
                {
                    return true;
                }
            }
            for (var t = b.tr; t != null; t = t.parentTr)
            {
                if (t.go == a)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Step()
        {
            var cols = Colliders();
            var bounds = cols.ConvertAll(c => c.bounds);
            var now = new List<(Collider, Collider)>();
            var was = new HashSet<(Collider, Collider)>(touching);
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unity sends trigger messages only when one side of the pair has a Rigidbody
                    // or a CharacterController. Here any overlapping pair with at least one
                    // trigger gets them, unless the two objects are the same object or one sits
                    // above the other.
                    if ((a.isTrigger || b.isTrigger) && bounds[i].Intersects(bounds[j]) && !Related(a.go, b.go))
                    {
                        var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                        now.Add(pair);
                        var msg = was.Remove(pair) ? Host.Msg.OnTriggerStay : Host.Msg.OnTriggerEnter;
                        Send(pair.Item1, msg, pair.Item2);
                        Send(pair.Item2, msg, pair.Item1);
                    }
                }
            }
            foreach (var pair in touching)
            {
                if (was.Contains(pair))
                {
                    Send(pair.Item1, Host.Msg.OnTriggerExit, pair.Item2);
                    Send(pair.Item2, Host.Msg.OnTriggerExit, pair.Item1);
                }
            }
            touching = now;
        }

        static void Send(Collider to, Host.Msg msg, Collider other)
        {
            if (!to.destroyed && to.go.activeInHierarchy)
            {
                Host.SendToObject(to.go, msg, other);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }
}
