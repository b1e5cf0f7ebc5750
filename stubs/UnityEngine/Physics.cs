// Stand-in for the engine's physics: bodies and colliders as axis-aligned boxes, plain integration.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 center, Vector3 size) { min = center - size / 2f; max = center + size / 2f; }
        public Vector3 center => (min + max) / 2f;
        public Vector3 extents => (max - min) / 2f;

        // Overlap widened by margin on every axis (negative: must really overlap).
        internal bool Overlaps(Bounds b, float margin) =>
            min.x < b.max.x + margin && b.min.x < max.x + margin && min.y < b.max.y + margin &&
            b.min.y < max.y + margin && min.z < b.max.z + margin && b.min.z < max.z + margin;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
            velocity += force;
        }

        /// <summary>
        /// Moves the transform at once in this stub. Unity applies MovePosition to a body during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 Size => Vector3.one;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        public Bounds bounds => new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(Size, transform.lossyScale));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Size => new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius);
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        const float Eps = 1e-4f;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation = true;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Live() => Object.FindObjectsOfType<Collider>().ToList();
        static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 Axis(int i) => i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
        static bool Moving(Collider c) => c.attachedRigidbody && !c.attachedRigidbody.isKinematic;

        /// <summary>Moves every body axis by axis (y, x, z), pushing it out of solid colliders it entered, then sends the messages.</summary>
        public static void Simulate(float step)
        {
            var all = Live();
            var walls = all.Where(c => !c.isTrigger && !Moving(c)).ToList();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity) body.velocity += gravity * step;
                var own = body.GetComponents<Collider>().Where(c => !c.isTrigger).ToList();
                foreach (int i in new[] { 1, 0, 2 })
                {
                    float v = Get(body.velocity, i);
                    body.position += Axis(i) * (v * step);
                    foreach (var c in own)
                        foreach (var w in walls)
                        {
                            Bounds a = c.bounds, b = w.bounds;
                            if (!a.Overlaps(b, -Eps)) continue;
                            bool positive = v != 0 ? v < 0 : Get(a.center, i) > Get(b.center, i);
                            body.position += Axis(i) * (positive ? Get(b.max, i) - Get(a.min, i) : Get(b.min, i) - Get(a.max, i));
                            body.velocity -= Axis(i) * Get(body.velocity, i);
                        }
                }
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = 0; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!ra || ra == rb || (rb && j < i)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (Moving(a) == Moving(b))) continue;
                    if (a.bounds.Overlaps(b.bounds, trigger ? -Eps : 0.01f)) now.Add((a, b));
                }
            foreach (var p in now)
                Send(p, contacts.Contains(p) ? "Stay" : "Enter");
            foreach (var p in contacts)
                if (!now.Contains(p) && p.Item1 && p.Item2) Send(p, "Exit");
            contacts = now;
        }

        static void Send((Collider a, Collider b) p, string what)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            // OnCollisionStay is never sent here, while Unity sends it on every physics step for
            // as long as two solid colliders stay in contact.
            if (!trigger && what == "Stay") return;
            string name = (trigger ? "OnTrigger" : "OnCollision") + what;
            Engine.SendToObject(p.a.gameObject, name, trigger ? p.b : new Collision { collider = p.b });
            Engine.SendToObject(p.b.gameObject, name, trigger ? p.a : new Collision { collider = p.a });
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5) =>
            BoxCast(origin, Vector3.zero, direction, out hitInfo, Quaternion.identity, maxDistance, layerMask);

        /// <summary>Sweeps an axis-aligned box (orientation ignored); colliders it starts inside and triggers are not hit.</summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation = default, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            hitInfo = default;
            bool found = false;
            direction = direction.normalized;
            foreach (var c in Live())
            {
                // Triggers are always skipped here, whatever the query setting. Unity's casts hit
                // triggers by default unless queriesHitTriggers is turned off.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = Get(center, i), d = Get(direction, i);
                    float lo = Get(b.min, i) - Get(halfExtents, i) - o, hi = Get(b.max, i) + Get(halfExtents, i) - o;
                    if (Mathf.Abs(d) < 1e-7f)
                    {
                        if (lo >= 0 || hi <= 0) far = -1;
                        continue;
                    }
                    near = Mathf.Max(near, Mathf.Min(lo / d, hi / d));
                    far = Mathf.Min(far, Mathf.Max(lo / d, hi / d));
                }
                if (near > far || near < 0 || near > maxDistance) continue;
                maxDistance = near;
                found = true;
                hitInfo = new RaycastHit { collider = c, point = center + direction * near, distance = near };
            }
            return found;
        }

        /// <summary>
        /// The capsule is widened to the box that encloses it, so colliders that only touch its
        /// corners also count. Unity tests against the real rounded capsule.
        /// </summary>
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = -5)
        {
            var min = new Vector3(Mathf.Min(point0.x, point1.x), Mathf.Min(point0.y, point1.y), Mathf.Min(point0.z, point1.z));
            var max = new Vector3(Mathf.Max(point0.x, point1.x), Mathf.Max(point0.y, point1.y), Mathf.Max(point0.z, point1.z));
            var box = new Bounds { min = min - Vector3.one * radius, max = max + Vector3.one * radius };
            return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Overlaps(box, -Eps)).ToArray();
        }
    }
}
