// Stand-in for UnityEngine.Physics (Unity engine): queries answered from the colliders' world bounds, and the ignore tables.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // What QueryTriggerInteraction.UseGlobal means.
        public static bool queriesHitTriggers { get; set; } = true;

        // Bounds are read from the transforms at each query, so there is nothing to sync.
        public static void SyncTransforms()
        {
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            PhysicsWorld.SetIgnoreCollision(collider1, collider2, ignore);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            PhysicsWorld.SetIgnoreLayerCollision(layer1, layer2, ignore);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => PhysicsWorld.GetIgnoreLayerCollision(layer1, layer2);

        // Overlap
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The test measures the distance to the collider's world axis-aligned bounds rather
            // than to its shape, as Unity does, so a turned collider or the empty corner of a
            // sphere's box can count as overlapping where Unity finds nothing.
            float sqrRadius = radius * radius;
            return Candidates(layerMask, queryTriggerInteraction)
                .Where(c => c.bounds.SqrDistance(position) <= sqrRadius)
                .ToArray();
        }

        // Raycast
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// The hits come sorted nearest first here, whereas Unity leaves the order of RaycastAll
        /// results undefined.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RayHits(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        // Box casts
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return BoxHits(center, halfExtents, direction, orientation, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation = default, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = BoxHits(center, halfExtents, direction, orientation, maxDistance, layerMask, queryTriggerInteraction);
            // When results is shorter than the hit list, the list's distance sort means the
            // nearest hits are the ones that fill it.
            int count = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction triggers)
        {
            return PhysicsWorld.ActiveColliders().Where(c => PhysicsWorld.Passes(c, layerMask, triggers));
        }

        // The colliders a ray enters within the distance, nearest first; a collider around the origin is not hit, as in Unity.
        private static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return hits;
            }
            Vector3 unit = direction.normalized;
            foreach (Collider collider in Candidates(layerMask, triggers))
            {
                // The ray is tested against the collider's world axis-aligned bounds rather than
                // its shape, so it can hit the empty corners around a sphere or a turned box where
                // Unity, which tests the shape itself, misses.
                if (PhysicsWorld.RayBox(collider.bounds, origin, unit, out float distance, out Vector3 normal, out bool inside) && !inside && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { m_Collider = collider, m_Distance = distance, m_Point = origin + unit * distance, m_Normal = normal });
                }
            }
            return hits.OrderBy(h => h.m_Distance).ToList();
        }

        // A box (its world box once turned) swept along the direction: a ray against each collider grown by the box.
        // Colliders that the box overlaps at the start are hit at distance 0, point zero, normal against the sweep, as in Unity.
        private static List<RaycastHit> BoxHits(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return hits;
            }
            Vector3 unit = direction.normalized;
            if (orientation.x == 0f && orientation.y == 0f && orientation.z == 0f && orientation.w == 0f)
            {
                orientation = Quaternion.identity;
            }
            // A turned box is swept as the larger axis-aligned box around it, so it can hit sooner
            // than Unity's exact sweep, or hit colliders that Unity's sweep passes by.
            Vector3 boxSize = PhysicsWorld.RotatedSize(orientation, new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z)) * 2f);
            foreach (Collider collider in Candidates(layerMask, triggers))
            {
                Bounds grown = collider.bounds;
                grown.Expand(boxSize);
                if (!PhysicsWorld.RayBox(grown, center, unit, out float distance, out Vector3 normal, out bool inside) || distance > maxDistance)
                {
                    continue;
                }
                if (inside)
                {
                    hits.Add(new RaycastHit { m_Collider = collider, m_Distance = 0f, m_Point = Vector3.zero, m_Normal = -unit });
                }
                else
                {
                    Vector3 boxCenter = center + unit * distance;
                    hits.Add(new RaycastHit { m_Collider = collider, m_Distance = distance, m_Point = collider.bounds.ClosestPoint(boxCenter), m_Normal = normal });
                }
            }
            return hits.OrderBy(h => h.m_Distance).ToList();
        }
    }
}
