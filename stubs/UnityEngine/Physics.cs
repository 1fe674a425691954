// Stand-in for UnityEngine's 3D physics: Ray, RaycastHit, Bounds, Collider (BoxCollider,
// SphereCollider), Rigidbody and Physics. Raycasts hit the enabled colliders of active objects (not the
// Ignore Raycast layer, not a collider the ray starts in), nearest first. Once a frame, after
// FixedUpdate, rigidbodies move by their velocity, trigger overlaps send OnTriggerEnter/Stay/Exit, and
// the mouse over the main camera sends OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton. Solid bodies do
// not push each other: nothing in the game relies on contacts. Two boxes overlap when their world
// bounds do; spheres are exact.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
        public override string ToString() { return "Origin: " + origin + ", Dir: " + dir; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// The stub always gives the hit collider's own transform, whereas Unity gives the
        /// transform of the attached rigidbody when there is one, so a hit on a child collider
        /// under a rigidbody reports the child here and the rigidbody's object in Unity.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
        public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
        /// <summary>Distance along the ray to the box (0 when the ray starts inside).</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            int axis; bool inside;
            return Slabs(ray.origin, ray.direction, min, max, out distance, out axis, out inside);
        }

        internal static bool Slabs(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float enter, out int axis, out bool inside)
        {
            enter = float.NegativeInfinity; axis = -1; inside = false;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Mathf.Min(exit, t2);
            }
            if (enter > exit || exit < 0f) return false;
            inside = enter < 0f;
            if (inside) enter = 0f;
            return true;
        }
        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    /// <summary>A collider; on its own it is the unit box around its object (as a BoxCollider of size 1).</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal bool Degenerate
        {
            get { Vector3 s = transform.lossyScale; return Mathf.Abs(s.x) < 1E-6f || Mathf.Abs(s.y) < 1E-6f || Mathf.Abs(s.z) < 1E-6f; }
        }

        /// <summary>The world-space box around the collider.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, h = LocalSize * 0.5f;
                Vector3 lo = Vector3.one * float.PositiveInfinity, hi = Vector3.one * float.NegativeInfinity;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        /// <summary>Where a ray from outside enters the collider; false if it misses or starts inside.</summary>
        internal virtual bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            distance = 0f;
            if (Degenerate) return false;
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
            Vector3 h = LocalSize * 0.5f;
            int axis; bool inside;
            if (!Bounds.Slabs(o, d, LocalCenter - h, LocalCenter + h, out distance, out axis, out inside) || inside) return false;
            Vector3 n = Vector3.zero, s = transform.lossyScale;
            n[axis] = -Mathf.Sign(d[axis]) / s[axis];
            normal = (transform.rotation * n).normalized;
            return true;
        }

        /// <summary>The point of the collider nearest to p (p itself when inside).</summary>
        internal virtual Vector3 Nearest(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p), lo = LocalCenter - LocalSize * 0.5f, hi = LocalCenter + LocalSize * 0.5f;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(local.x, lo.x, hi.x), Mathf.Clamp(local.y, lo.y, hi.y), Mathf.Clamp(local.z, lo.z, hi.z)));
        }

        internal bool Overlaps(Collider other)
        {
            if (Degenerate || other.Degenerate) return false;
            if (other is SphereCollider s) return (Nearest(s.WorldCenter) - s.WorldCenter).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
            if (this is SphereCollider) return other.Overlaps(this);
            return bounds.Intersects(other.bounds);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 oc = ray.origin - WorldCenter;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            if (r <= 0f || c <= 0f || b * b - c < 0f) return false;
            distance = -b - Mathf.Sqrt(b * b - c);
            if (distance < 0f) return false;
            normal = (ray.GetPoint(distance) - WorldCenter).normalized;
            return true;
        }

        internal override Vector3 Nearest(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
        }
    }

    public class Rigidbody : Component, IFrameTick
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 t = transform.rotation * torque;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) t /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) t *= Time.deltaTime;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + t, maxAngularVelocity);
        }

        /// <summary>
        /// No drag of any kind is applied. In Unity the default angular drag of 0.05 slows a
        /// spinning body each step, but here angularVelocity keeps its value until code changes it.
        /// </summary>
        void IFrameTick.Tick()
        {
            if (isKinematic) return;
            float dt = Time.deltaTime;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Unlike Unity, where Physics.gravity is a public property that scripts can read and
        /// change, here it is internal and fixed, so game code cannot see or alter it.
        /// </summary>
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const int IgnoreRaycastLayer = 2;

        internal static List<Collider> Colliders()
        {
            return GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            if (ray.direction == Vector3.zero) return false;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                float d; Vector3 n;
                if (c.gameObject.layer == IgnoreRaycastLayer || !c.Cast(ray, out d, out n) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, distance = d, normal = n, point = ray.GetPoint(d) };
                found = true;
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude);
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>A component that the engine advances once a frame (rigidbodies, video, timelines).</summary>
    internal interface IFrameTick
    {
        void Tick();
    }

    /// <summary>Stand-in only: the engine's work after FixedUpdate, called by EngineLoop.Step.</summary>
    internal static class PhysicsStep
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static GameObject hovered, pressed;

        internal static void Run()
        {
            foreach (Component c in GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy || !(c is IFrameTick tick) || (c is Behaviour b && !b.enabled)) continue;
                tick.Tick();
            }
            Triggers();
            Mouse();
        }

        static void Triggers()
        {
            List<Collider> colliders = Physics.Colliders();
            // Only a collider with a rigidbody can start a trigger contact.
            if (touching.Count == 0 && !colliders.Any(c => c.attachedRigidbody != null)) return;
            var all = colliders.Select(c => new { c, box = c.bounds, body = c.attachedRigidbody }).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (var a in all)
            {
                if (a.body == null) continue;
                foreach (var b in all)
                {
                    if (a.c == b.c || (!a.c.isTrigger && !b.c.isTrigger) || b.body == a.body || !a.box.Intersects(b.box)) continue;
                    (Collider, Collider) key = a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c);
                    if (!now.Contains(key) && a.c.Overlaps(b.c)) now.Add(key);
                }
            }
            foreach ((Collider, Collider) pair in now.OrderBy(p => p.Item1.GetInstanceID()).ThenBy(p => p.Item2.GetInstanceID()))
                Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach ((Collider, Collider) pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            if (!pair.Item1 || !pair.Item2) return;
            foreach (MonoBehaviour mb in pair.Item1.gameObject.GetComponents<MonoBehaviour>()) Messages.Send(mb, message, pair.Item2);
            if (!pair.Item1 || !pair.Item2) return;
            foreach (MonoBehaviour mb in pair.Item2.gameObject.GetComponents<MonoBehaviour>()) Messages.Send(mb, message, pair.Item1);
        }

        static void Mouse()
        {
            Camera cam = Camera.main;
            RaycastHit hit;
            GameObject over = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
            if (over != hovered)
            {
                if (hovered) Call(hovered, "OnMouseExit");
                if (over) Call(over, "OnMouseEnter");
                hovered = over;
            }
            if (over) Call(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over)
            {
                pressed = over;
                Call(over, "OnMouseDown");
            }
            else if (pressed && Input.GetMouseButton(0)) Call(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                GameObject was = pressed;
                pressed = null;
                Call(was, "OnMouseUp");
                if (was == over && was) Call(was, "OnMouseUpAsButton");
            }
        }

        static void Call(GameObject go, string message)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (mb && mb.isActiveAndEnabled) Messages.Call(mb, message);
        }
    }
}
