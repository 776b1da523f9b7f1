// Stand-in for UnityEngine.Physics: raycasts against collider boxes, rigidbody steps and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly bool[,] _ignored = new bool[32, 32];
        // Trigger pairs overlapping after the last step, by the two colliders' instance ids.
        static Dictionary<(int, int), (Collider, Collider)> _touching = new();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            _ignored[layer1, layer2] = _ignored[layer2, layer1] = ignore;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(origin, direction, maxDistance, layerMask).Count > 0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Cast(origin, direction, maxDistance, layerMask).ToArray();

        // All hits nearest first; colliders holding the origin are passed over.
        static List<RaycastHit> Cast(Vector3 o, Vector3 d, float max, int mask)
        {
            var hits = new List<RaycastHit>();
            d = d.normalized;
            if (d == Vector3.zero) return hits;
            foreach (Collider c in Engine.LiveComponents<Collider>()) {
                if (!c.enabled || (mask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (!b.Contains(o) && Slab(b, o, d, out float t, out var n) && t <= max)
                    hits.Add(new RaycastHit { collider = c, point = o + d * t, normal = n, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static Vector3 Axis(int i, float s) => new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0);

        static bool Slab(Bounds b, Vector3 o, Vector3 d, out float tmin, out Vector3 n)
        {
            tmin = 0; n = Vector3.zero;
            float tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                float oi = o[i], di = d[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(di) < 1e-9f) {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; n = Axis(i, di > 0 ? -1 : 1); }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            return true;
        }

        internal static void Simulate(float dt)
        {
            var cols = new List<Collider>();
            var boxes = new List<Bounds>();
            var bodies = new List<Rigidbody>();
            foreach (Collider c in Engine.LiveComponents<Collider>()) {
                if (!c.enabled) continue;
                cols.Add(c); boxes.Add(c.bounds); bodies.Add(c.attachedRigidbody);
            }

            foreach (Rigidbody rb in Engine.LiveComponents<Rigidbody>()) {
                if (rb.isKinematic) continue;
                Shift(rb.Integrate(dt), rb, bodies, boxes);
                for (int i = 0; i < cols.Count; i++) {
                    if (bodies[i] != rb || cols[i].isTrigger) continue;
                    for (int j = 0; j < cols.Count; j++) {
                        var other = bodies[j];
                        if (other == rb || cols[j].isTrigger || !boxes[i].Overlaps(boxes[j], 0)
                            || _ignored[cols[i].gameObject.layer, cols[j].gameObject.layer]
                            || other && !other.isKinematic && other.mass < rb.mass) continue;
                        Shift(PushOut(rb, boxes[i], boxes[j]), rb, bodies, boxes);
                    }
                }
            }

            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++) {
                if (!cols[i].isTrigger) continue;
                for (int j = 0; j < cols.Count; j++) {
                    Collider a = cols[i], b = cols[j];
                    if (i == j || (object)bodies[i] == bodies[j]
                        || _ignored[a.gameObject.layer, b.gameObject.layer] || !boxes[i].Overlaps(boxes[j], 0.01f)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[ia < ib ? (ia, ib) : (ib, ia)] = ia < ib ? (a, b) : (b, a);
                }
            }
            var before = _touching;
            _touching = now;
            foreach (var (k, (a, b)) in now) Send(a, b, before.ContainsKey(k) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var (k, (a, b)) in before)
                if (!now.ContainsKey(k)) Send(a, b, "OnTriggerExit");
        }

        // Moves the body's boxes along with it.
        static void Shift(Vector3 delta, Rigidbody rb, List<Rigidbody> bodies, List<Bounds> boxes)
        {
            if (delta == Vector3.zero) return;
            for (int i = 0; i < boxes.Count; i++)
                if (bodies[i] == rb) { var b = boxes[i]; b.center += delta; boxes[i] = b; }
        }

        // Pushes the body out of a solid box along the axis of least penetration and stops it there.
        static Vector3 PushOut(Rigidbody rb, Bounds mine, Bounds solid)
        {
            int axis = 0;
            float best = float.PositiveInfinity, sign = 1;
            for (int i = 0; i < 3; i++) {
                float up = solid.max[i] - mine.min[i], down = mine.max[i] - solid.min[i];
                float pen = Mathf.Min(up, down);
                if (pen < best) { best = pen; axis = i; sign = up < down ? 1 : -1; }
            }
            var n = Axis(axis, sign);
            rb.transform.position += n * best;
            var v = rb.velocity;
            if (Vector3.Dot(v, n) < 0) rb.velocity = v - n * Vector3.Dot(v, n);
            return n * best;
        }

        static void Send(Collider a, Collider b, string message)
        {
            To(a, b, message);
            To(b, a, message);
        }

        // Unity sends trigger messages to the collider's object and to its rigidbody's object.
        static void To(Collider self, Collider other, string message)
        {
            if (!self) return;
            var go = self.gameObject;
            var rb = self.attachedRigidbody;
            Try(go, message, other);
            if (rb && rb.gameObject != go) Try(rb.gameObject, message, other);
        }

        static void Try(GameObject go, string message, Collider other)
        {
            try { go.SendEngineMessage(message, other); }
            catch (System.Exception e) { Debug.LogException(e); }
        }
    }

    internal static partial class Engine
    {
        static partial void SimulatePhysics(float dt) => Physics.Simulate(dt);
    }
}
