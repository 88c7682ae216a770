// Stand-in for UnityEngine.AI.NavMesh (Unity engine). Plainly, the nav mesh is the floor plane y = 0, less the footprints of
// what stands on it: static solid colliders (no Rigidbody, not triggers) rising above step height, and carving obstacles.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        internal const float FloorHeight = 0f;
        internal const float StepHeight = 0.4f;
        internal const float AgentHeight = 2f;
        // How far around an unreachable target the nearest nav mesh point is looked for.
        internal const float TargetSearchDistance = 5f;
        private const float EdgeMargin = 1e-3f;

        private static readonly List<NavMeshObstacle> s_Obstacles = new List<NavMeshObstacle>();

        static NavMesh()
        {
            Engine.ResetDone += () => s_Obstacles.Clear();
        }

        internal static void Register(NavMeshObstacle obstacle) => s_Obstacles.Add(obstacle);

        // The nearest nav mesh point within maxDistance: the position itself, dropped to the floor, when it is on the floor.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { m_Position = Vector3.positiveInfinity, m_Distance = float.PositiveInfinity };
            if ((areaMask & 1) == 0 || !TryNearest(sourcePosition, maxDistance, out Vector3 point))
            {
                return false;
            }
            hit = new NavMeshHit
            {
                m_Position = point,
                m_Normal = Vector3.up,
                m_Distance = Vector3.Distance(sourcePosition, point),
                m_Mask = 1,
                m_Hit = true
            };
            return true;
        }

        internal static bool ReachesTarget(Vector3 reached, Vector3 target)
        {
            return new Vector2(reached.x - target.x, reached.z - target.z).magnitude < 0.01f;
        }

        // The floor footprints (x/z boxes) that cut the nav mesh.
        private static List<Bounds> Blockers()
        {
            List<Bounds> blockers = new List<Bounds>();
            foreach (Collider collider in PhysicsWorld.ActiveColliders())
            {
                if (collider.isTrigger || collider.attachedRigidbody != null)
                {
                    continue;
                }
                Bounds b = collider.bounds;
                if (b.max.y > FloorHeight + StepHeight && b.min.y < FloorHeight + AgentHeight)
                {
                    blockers.Add(b);
                }
            }
            s_Obstacles.RemoveAll(o => o.m_Destroyed);
            blockers.AddRange(s_Obstacles.Where(o => o.Carves).Select(o => o.WorldBounds));
            return blockers;
        }

        private static bool IsBlocked(List<Bounds> blockers, float x, float z)
        {
            foreach (Bounds b in blockers)
            {
                if (x >= b.min.x && x <= b.max.x && z >= b.min.z && z <= b.max.z)
                {
                    return true;
                }
            }
            return false;
        }

        // The nearest free floor point: the source's own x/z if free, else on an edge or a corner of the footprints around it.
        internal static bool TryNearest(Vector3 source, float maxDistance, out Vector3 point)
        {
            point = Vector3.zero;
            float height = Mathf.Abs(source.y - FloorHeight);
            if (height > maxDistance)
            {
                return false;
            }
            float reach = float.IsPositiveInfinity(maxDistance) ? float.PositiveInfinity : Mathf.Sqrt(maxDistance * maxDistance - height * height);
            List<Bounds> blockers = Blockers();
            if (!IsBlocked(blockers, source.x, source.z))
            {
                point = new Vector3(source.x, FloorHeight, source.z);
                return true;
            }

            List<Bounds> near = blockers.Where(b => source.x >= b.min.x - reach && source.x <= b.max.x + reach
                && source.z >= b.min.z - reach && source.z <= b.max.z + reach).ToList();
            List<float> xs = new List<float> { source.x };
            List<float> zs = new List<float> { source.z };
            foreach (Bounds b in near)
            {
                xs.Add(b.min.x - EdgeMargin);
                xs.Add(b.max.x + EdgeMargin);
                zs.Add(b.min.z - EdgeMargin);
                zs.Add(b.max.z + EdgeMargin);
            }

            float best = float.PositiveInfinity;
            bool found = false;
            foreach (float x in xs)
            {
                foreach (float z in zs)
                {
                    float horizontal = new Vector2(x - source.x, z - source.z).magnitude;
                    if (horizontal > reach || horizontal >= best || IsBlocked(near, x, z))
                    {
                        continue;
                    }
                    best = horizontal;
                    point = new Vector3(x, FloorHeight, z);
                    found = true;
                }
            }
            return found;
        }
    }
}
