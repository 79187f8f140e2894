// Stand-in for Unity's Physics (UnityEngine.PhysicsModule): queries answered from the live colliders' world shapes, trigger messages each fixed step, no dynamics.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        private readonly ContactPoint[] contacts;

        internal Collision(Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint { point = point, normal = normal } };
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public GameObject gameObject => transform.gameObject;

        public ContactPoint GetContact(int index) => contacts[index];
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;

        private static readonly HashSet<long> ignored = new HashSet<long>();
        private static Dictionary<long, (Collider, Collider)> touching = new Dictionary<long, (Collider, Collider)>();

        public static Vector3 gravity { get; set; }
        public static bool queriesHitTriggers { get; set; }
        public static int defaultSolverIterations { get; set; }
        public static int defaultSolverVelocityIterations { get; set; }
        public static bool autoSimulation { get; set; }
        public static bool autoSyncTransforms { get; set; }

        static Physics()
        {
            Clear();
            EngineLoop.OnReset += Clear;
            // Trigger messages run after every fixed step even when autoSimulation is false, and
            // gravity, the solver counts and autoSyncTransforms are only stored, whereas Unity
            // uses them to drive its simulation.
            EngineLoop.AfterFixedStep += StepTriggers;
        }

        private static void Clear()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            defaultSolverIterations = 6;
            defaultSolverVelocityIterations = 1;
            autoSimulation = true;
            autoSyncTransforms = false;
            ignored.Clear();
            touching.Clear();
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.GetHashCode(), y = b.GetHashCode();
            return x < y ? (long)x << 32 | (uint)y : (long)y << 32 | (uint)x;
        }

        private static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        private static List<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Live(c) && (mask & 1 << c.gameObject.layer) != 0 && (triggers || !c.isTrigger)) list.Add(c);
            return list;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            // With no contact solving here, this set only silences trigger pairs in StepTriggers.
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        private static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders(layerMask, q))
            {
                Shape s = c.WorldShape;
                float t = s.Cast(origin, d, radius);
                if (t < 0f || t > maxDistance) continue;
                s.Contact(origin + d * t, out Vector3 point, out Vector3 normal);
                hits.Add(new RaycastHit { point = point, normal = normal, distance = t, collider = c });
            }
            // Hits come back nearest first for RaycastAll and SphereCastAll too, where Unity
            // promises no order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            int n = System.Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(ray.origin, 0f, ray.direction, maxDistance, layerMask, queryTriggerInteraction), results);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        private static List<Collider> Overlap(Shape shape, int layerMask, QueryTriggerInteraction q)
        {
            List<Collider> found = new List<Collider>();
            Bounds b = shape.Bounds;
            foreach (Collider c in Colliders(layerMask, q))
                if (b.Intersects(c.bounds) && c.WorldShape.Overlaps(shape)) found.Add(c);
            // Overlap results are sorted by distance, where Unity promises no order.
            found.Sort((x, y) => x.WorldShape.Distance(shape.A).CompareTo(y.WorldShape.Distance(shape.A)));
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Shape.Capsule(position, position, radius), layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(Shape.Capsule(position, position, radius), layerMask, queryTriggerInteraction), results);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Shape.Cube(center, orientation, halfExtents), layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(Shape.Cube(center, orientation, halfExtents), layerMask, queryTriggerInteraction), results);

        private static void Send(Collider to, string message, object arg)
        {
            to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Unity has no such method. The host or a test calls it to deliver a single
        /// OnCollisionEnter to both sides, with no Stay or Exit to follow, and the second side gets
        /// the relative velocity and normal negated.
        /// </summary>
        public static void SendCollision(Collider a, Collider b, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
        {
            Send(a, "OnCollisionEnter", new Collision(b, relativeVelocity, point, normal));
            Send(b, "OnCollisionEnter", new Collision(a, -relativeVelocity, point, -normal));
        }

        private static void StepTriggers()
        {
            List<Collider> all = Colliders(AllLayers, QueryTriggerInteraction.Collide);
            Dictionary<long, (Collider, Collider)> now = new Dictionary<long, (Collider, Collider)>();
            foreach (Collider t in all)
            {
                if (!t.isTrigger) continue;
                Rigidbody tb = t.attachedRigidbody;
                Bounds bt = t.bounds;
                Shape st = t.WorldShape;
                foreach (Collider o in all)
                {
                    if (o == t || o.isTrigger && o.GetHashCode() < t.GetHashCode()) continue;
                    Rigidbody ob = o.attachedRigidbody;
                    long key = Key(t, o);
                    if (tb == null && ob == null || tb == ob || ignored.Contains(key) || !bt.Intersects(o.bounds) || !st.Overlaps(o.WorldShape)) continue;
                    now[key] = (t, o);
                }
            }
            Dictionary<long, (Collider, Collider)> before = touching;
            touching = now;
            foreach (KeyValuePair<long, (Collider a, Collider b)> p in now)
            {
                if (!Live(p.Value.a) || !Live(p.Value.b)) continue;
                string message = before.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(p.Value.a, message, p.Value.b);
                Send(p.Value.b, message, p.Value.a);
            }
            foreach (KeyValuePair<long, (Collider a, Collider b)> p in before)
            {
                if (now.ContainsKey(p.Key) || !Live(p.Value.a) || !Live(p.Value.b)) continue;
                Send(p.Value.a, "OnTriggerExit", p.Value.b);
                Send(p.Value.b, "OnTriggerExit", p.Value.a);
            }
        }
    }
}
