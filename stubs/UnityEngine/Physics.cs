// Part of the engine stand-in (stubs/UnityEngine): stands in for the plain part of Unity's physics the
// scripts use: Rigidbody (moves by velocity, forces, gravity and drag in the fixed step), colliders as
// world-space boxes (BoxCollider, MeshCollider), overlaps raising
// OnTriggerEnter/Stay/Exit(Collider) and OnCollisionEnter/Stay/Exit(Collision) as Unity does (a moving body
// is pushed out of solid colliders and slowed by the default friction while it rests on one), and Physics.Raycast/RaycastAll against those boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_Force;
        internal bool m_Sleeping;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        /// <summary>
        /// No rotation is simulated: angularDrag and the FreezeRotation constraints are stored but
        /// never applied, whereas Unity uses both.
        /// </summary>
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        bool m_Kinematic;

        // As in Unity, a kinematic body keeps no velocity: it starts from rest when it turns dynamic again.
        public bool isKinematic
        {
            get { return m_Kinematic; }
            set
            {
                m_Kinematic = value;
                if (value)
                    m_Velocity = Vector3.zero;
            }
        }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                m_Sleeping = false;
            }
        }

        /// <summary>
        /// Unity ignores forces on a kinematic body. Here an Impulse or VelocityChange still adds
        /// to the kept velocity, which moves the body once it turns dynamic again.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            m_Sleeping = false;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    m_Force += force / m;
                    break;
                case ForceMode.Acceleration:
                    m_Force += force;
                    break;
                case ForceMode.Impulse:
                    m_Velocity += force / m;
                    break;
                case ForceMode.VelocityChange:
                    m_Velocity += force;
                    break;
            }
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector3.zero;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        /// <summary>
        /// A body sleeps here only after Sleep() is called; Unity also puts a body to sleep on its
        /// own once its motion falls below the sleep threshold.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic || m_Sleeping)
            {
                m_Force = Vector3.zero;
                return;
            }
            Vector3 v = m_Velocity + m_Force * dt;
            if (useGravity)
                v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            m_Velocity = v;
            m_Force = Vector3.zero;
            transform.position += v * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return m_GameObject.GetComponentInParent<Rigidbody>(); }
        }

        // The collider's box in local space (center and size before the transform's scale).
        internal virtual Bounds LocalBox()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                Vector3 min = local.min, max = local.max;
                Bounds b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox()
        {
            return new Bounds(center, size);
        }
    }

    /// <summary>
    /// The mesh is not used: this collider hits and is hit as the base unit box under its
    /// transform, whereas Unity uses the mesh's shape.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static HashSet<int> s_IgnoredLayers = new HashSet<int>();
        static HashSet<long> s_IgnoredPairs = new HashSet<long>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> s_Contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return s_IgnoredLayers.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> res = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !col.m_Destroyed)
                        res.Add(col);
                }
            }
            return res;
        }

        // One fixed step: move the bodies, then raise the overlap messages and push bodies out of solids.
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                Rigidbody rb = go.FindComponent(typeof(Rigidbody)) as Rigidbody;
                if (rb != null)
                    rb.Integrate(dt);
            }
            List<Collider> cols = LiveColliders();
            Rigidbody[] bodies = new Rigidbody[cols.Count];
            Bounds[] boxes = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                bodies[i] = cols[i].attachedRigidbody;
                boxes[i] = cols[i].bounds;
            }
            Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    // Overlap is tested between world axis-aligned boxes, so a rotated collider
                    // touches anything within its whole enclosing box; Unity tests the real
                    // shapes.
                    if ((object)ra == rb || !boxes[i].Intersects(boxes[j]))
                        continue;
                    Collider a = cols[i], b = cols[j];
                    if (a.m_Destroyed || b.m_Destroyed || !a.enabled || !b.enabled)
                        continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || s_IgnoredPairs.Contains(PairKey(a, b)))
                        continue;
                    if (!a.bounds.Intersects(b.bounds))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                        continue;
                    long key = PairKey(a, b);
                    now[key] = new KeyValuePair<Collider, Collider>(a, b);
                    bool was = s_Contacts.ContainsKey(key);
                    if (trigger)
                    {
                        SendPair(a, b, was ? "OnTriggerStay" : "OnTriggerEnter", null);
                    }
                    else
                    {
                        Collision ca = MakeCollision(a, b), cb = MakeCollision(b, a);
                        Separate(a, b, ra, rb, dt);
                        SendPair(a, b, was ? "OnCollisionStay" : "OnCollisionEnter", new[] { ca, cb });
                    }
                }
            }
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> old in s_Contacts)
            {
                if (now.ContainsKey(old.Key))
                    continue;
                Collider a = old.Value.Key, b = old.Value.Value;
                if (a.m_Destroyed || b.m_Destroyed)
                    continue;
                if (a.isTrigger || b.isTrigger)
                    SendPair(a, b, "OnTriggerExit", null);
                else
                    SendPair(a, b, "OnCollisionExit", new[] { MakeCollision(a, b), MakeCollision(b, a) });
            }
            s_Contacts = now;
        }

        static void SendPair(Collider a, Collider b, string message, Collision[] collisions)
        {
            Deliver(a, message, collisions == null ? (object)b : collisions[0]);
            Deliver(b, message, collisions == null ? (object)a : collisions[1]);
        }

        // To the collider's object, and to its rigid body's object when that is another one.
        static void Deliver(Collider c, string message, object arg)
        {
            if (c.m_Destroyed)
                return;
            GameObject go = c.gameObject;
            Messages.Send(go, message, arg);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
                Messages.Send(rb.gameObject, message, arg);
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds a = self.bounds, b = other.bounds;
            // There is one contact point, with no normal: a's center clamped into b's box, then
            // raised to at least a's min corner. Unity reports the actual contact points with
            // their normals.
            Vector3 point = Vector3.Max(a.min, Vector3.Min(b.max, Vector3.Max(b.min, a.center)));
            Collision c = new Collision();
            c.collider = other;
            c.contacts = new[] { new ContactPoint { point = point } };
            return c;
        }

        // The shortest move that takes box a out of box b.
        static Vector3 PushAxis(Bounds a, Bounds b)
        {
            Vector3 best = Vector3.zero;
            float bestLen = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                float len = Math.Min(up, down);
                if (len < bestLen)
                {
                    bestLen = len;
                    best = Vector3.zero;
                    best[i] = up < down ? up : -down;
                }
            }
            return best;
        }

        static void Separate(Collider a, Collider b, Rigidbody ra, Rigidbody rb, float dt)
        {
            bool ma = ra != null && !ra.isKinematic, mb = rb != null && !rb.isKinematic;
            if (!ma && !mb)
                return;
            Vector3 push = PushAxis(a.bounds, b.bounds);
            // Two moving bodies each take half the push, whatever their masses; Unity's solver
            // shares the correction by mass.
            if (ma && mb)
            {
                ra.transform.position += push * 0.5f;
                rb.transform.position -= push * 0.5f;
                Stop(ra, push);
                Stop(rb, -push);
            }
            else if (ma)
            {
                ra.transform.position += push;
                Stop(ra, push);
                Rub(ra, push, dt);
            }
            else
            {
                rb.transform.position -= push;
                Stop(rb, -push);
                Rub(rb, -push, dt);
            }
        }

        // Unity's default material's friction (0.6) on a body resting on a solid: its sliding slows by
        // 0.6 g a second until it stops.
        const float Friction = 0.6f;

        static void Rub(Rigidbody r, Vector3 push, float dt)
        {
            // Only a body pushed upward (one resting on top) is rubbed, and only along x. Unity
            // applies friction across the whole contact surface on any side and combines the
            // colliders' PhysicMaterial values, which are ignored here.
            if (push.y <= 0f)
                return;
            Vector3 v = r.velocity;
            float slide = Mathf.Abs(v.x), slow = Friction * Mathf.Abs(gravity.y) * dt;
            r.velocity = new Vector3(slide <= slow ? 0f : v.x - (v.x > 0f ? slow : -slow), v.y, v.z);
        }

        // Removes the velocity that goes against the push direction.
        static void Stop(Rigidbody r, Vector3 push)
        {
            Vector3 n = push.normalized;
            if (n == Vector3.zero)
                return;
            Vector3 v = r.velocity;
            float into = Vector3.Dot(v, n);
            if (into < 0f)
                r.velocity = v - n * into;
        }

        internal static bool RaycastOne(Collider c, Ray ray, float distance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            // The ray is tested against the world axis-aligned box, so a rotated or mesh collider
            // is hit anywhere in its enclosing box, unlike Unity.
            Bounds b = c.bounds;
            float d;
            if (!b.IntersectRay(ray, out d) || d > distance)
                return false;
            Vector3 p = ray.GetPoint(d);
            Vector3 n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = Math.Abs(p[i] - b.min[i]), hi = Math.Abs(b.max[i] - p[i]);
                if (lo < best)
                {
                    best = lo;
                    n = Vector3.zero;
                    n[i] = -1f;
                }
                if (hi < best)
                {
                    best = hi;
                    n = Vector3.zero;
                    n[i] = 1f;
                }
            }
            hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return RaycastAll(ray, distance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                RaycastHit h;
                if (RaycastOne(c, ray, distance, out h))
                    hits.Add(h);
            }
            // Hits come back nearest first; Unity's RaycastAll returns them in no set order.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            return RaycastAll(new Ray(origin, direction), distance);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, distance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
            return all.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }
    }
}
