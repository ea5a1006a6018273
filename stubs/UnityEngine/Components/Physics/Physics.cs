// Stand-in for Unity's Physics: ray, sphere and overlap queries against enabled colliders' world bounds with layer
// masks, nearest hit first (as in Unity, a collider holding the ray's origin is not hit); each fixed step moves
// rigidbodies and sends OnTriggerEnter/OnTriggerExit when bounds start or stop overlapping. No collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Queries keep the live colliders that are enabled, on a layer bit in the mask and allowed by
    /// the trigger setting, then test them against axis-aligned bounds; the static constructor
    /// hooks Step into the fixed step. Unlike Unity's enum, this one has no Ignore, and Collide is
    /// 1 rather than 2.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Collide }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        const float Inf = float.PositiveInfinity;
        const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
        public static bool queriesHitTriggers = true;
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        static Physics() { EngineLoop.FixedStep += Step; }
        /// <summary>
        /// Empty: calling it only forces the static constructor to run, so Step is subscribed to
        /// the fixed step before the first step.
        /// </summary>
        internal static void Hook() { }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = Global)
            => SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, q);
        /// <summary>
        /// Hits come sorted nearest first; Unity leaves the order of RaycastAll's results
        /// undefined.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = Global)
            => Cast(origin, 0f, direction, maxDistance, layerMask, q).ToArray();
        /// <summary>
        /// Measures the distance to each collider's axis-aligned bounds, where Unity uses the
        /// collider's actual shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = Global)
            => Colliders(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = Global)
        {
            var hits = Cast(origin, radius, direction, maxDistance, layerMask, q);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == Global && queriesHitTriggers;
            return EngineLoop.Live<Collider>().Where(c => c.enabled && (triggers || !c.isTrigger) && (mask & (1 << c.gameObject.layer)) != 0);
        }

        // A sphere cast is a ray against the bounds grown by the radius.
        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            direction = direction.normalized;
            foreach (var c in Colliders(mask, q))
            {
                var b = c.bounds;
                if (radius > 0f) b.Expand(2f * radius);
                if (b.Contains(origin) || !b.IntersectRay(new Ray(origin, direction), out float t) || t > maxDistance) continue;
                var p = origin + direction * t;
                var n = FaceNormal(b, p);
                hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = p - n * radius });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        // The outward normal of the face of b that p lies on.
        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 d = p - b.center, e = b.extents, n = Vector3.zero;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float r = e[i] > 0f ? Mathf.Abs(d[i]) / e[i] : 1f;
                if (r > best) { best = r; axis = i; }
            }
            n[axis] = d[axis] < 0f ? -1f : 1f;
            return n;
        }

        // Unity's rule: a pair reports when one side is a trigger and one side has a Rigidbody (not the same one).
        static void Step()
        {
            foreach (var rb in EngineLoop.Live<Rigidbody>()) rb.Step(Time.fixedDeltaTime);
            var all = EngineLoop.Live<Collider>().Where(c => c.enabled).Select(c => (c, b: c.bounds, rb: c.attachedRigidbody)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var (a, e) = (all[i], all[j]);
                    if (!a.c.isTrigger && !e.c.isTrigger || a.rb == null && e.rb == null || a.rb == e.rb || !a.b.Intersects(e.b)) continue;
                    now.Add((a.c, e.c));
                    if (!_touching.Contains((a.c, e.c))) { Send(a.c, e.c, "OnTriggerEnter"); Send(e.c, a.c, "OnTriggerEnter"); }
                }
            var live = new HashSet<Collider>(all.Select(x => x.c));
            foreach (var (a, e) in _touching)
                if (!now.Contains((a, e)) && live.Contains(a) && live.Contains(e)) { Send(a, e, "OnTriggerExit"); Send(e, a, "OnTriggerExit"); }
            _touching = now;
        }

        static void Send(Collider self, Collider other, string message)
        {
            EngineLoop.SendToEnabled(self.gameObject, message, other);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) EngineLoop.SendToEnabled(rb.gameObject, message, other);
        }
    }
}
