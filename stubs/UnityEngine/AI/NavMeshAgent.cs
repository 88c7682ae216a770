// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): walks straight to its destination at its speed each frame.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        // How far from the nav mesh the agent may stand and still count as on it.
        private const float OnMeshTolerance = NavMesh.AgentHeight * 0.5f;

        private static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

        private float m_Speed = 3.5f;
        private float m_Radius = 0.5f;
        private float m_StoppingDistance;
        private bool m_UpdateRotation = true;
        private bool m_IsStopped;
        private bool m_HasPath;
        private Vector3 m_Destination;
        private Vector3 m_Velocity;
        private NavMeshPathStatus m_PathStatus = NavMeshPathStatus.PathComplete;

        static NavMeshAgent()
        {
            Engine.Updated += StepAll;
            Engine.ResetDone += () => s_Agents.Clear();
        }

        public NavMeshAgent()
        {
            s_Agents.Add(this);
        }

        public float speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        public bool isStopped
        {
            get => m_IsStopped;
            set
            {
                if (RequireOnNavMesh("isStopped"))
                {
                    m_IsStopped = value;
                }
            }
        }

        public Vector3 velocity => m_Velocity;

        public NavMeshPathStatus pathStatus => m_PathStatus;

        public bool isOnNavMesh => isActiveAndEnabled && NavMesh.SamplePosition(transform.position, out _, OnMeshTolerance, NavMesh.AllAreas);

        public NavMeshPath path
        {
            get
            {
                NavMeshPath result = new NavMeshPath();
                if (m_HasPath)
                {
                    // The path is always a straight line from the agent to the destination, with
                    // no corners around obstacles, unlike Unity's, whose corners bend around the
                    // nav mesh.
                    result.m_Corners = new[] { transform.position, m_Destination };
                    result.m_Status = m_PathStatus;
                }
                return result;
            }
        }

        // Heads for the nav mesh point nearest the target; the path is partial when that is not the target itself.
        public bool SetDestination(Vector3 target)
        {
            if (!RequireOnNavMesh("SetDestination"))
            {
                return false;
            }
            if (!NavMesh.SamplePosition(target, out NavMeshHit hit, NavMesh.TargetSearchDistance, NavMesh.AllAreas))
            {
                return false;
            }
            m_Destination = hit.position;
            m_HasPath = true;
            m_PathStatus = NavMesh.ReachesTarget(hit.position, target) ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            return true;
        }

        public void ResetPath()
        {
            if (!RequireOnNavMesh("ResetPath"))
            {
                return;
            }
            ClearPath();
        }

        public void Move(Vector3 offset)
        {
            if (!RequireOnNavMesh("Move"))
            {
                return;
            }
            // The offset is added as it is, with no clamping to the nav mesh, unlike Unity's Move,
            // which keeps the agent on the nav mesh.
            transform.position += offset;
        }

        internal override void OnEngineDeactivated()
        {
            ClearPath();
        }

        private void ClearPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        private bool RequireOnNavMesh(string member)
        {
            if (isOnNavMesh)
            {
                return true;
            }
            Debug.LogError("\"" + member + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        private static void StepAll()
        {
            s_Agents.RemoveAll(a => a.m_Destroyed);
            foreach (NavMeshAgent agent in s_Agents.ToArray())
            {
                if (IsAlive(agent) && agent.isActiveAndEnabled && !agent.gameObject.transform.root.gameObject.m_IsPrefab)
                {
                    agent.Walk(Time.deltaTime);
                }
            }
        }

        // One frame: a straight step towards the destination, stopping at the stopping distance.
        private void Walk(float deltaTime)
        {
            if (!m_HasPath || m_IsStopped || deltaTime <= 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Transform t = transform;
            Vector3 toTarget = m_Destination - t.position;
            float distance = toTarget.magnitude;
            if (distance <= m_StoppingDistance || distance < 1e-4f)
            {
                m_Velocity = Vector3.zero;
                if (distance < 1e-4f)
                {
                    m_HasPath = false;
                }
                return;
            }
            Vector3 direction = toTarget / distance;
            // There is no acceleration or turning speed: the agent moves at full speed from the
            // first frame and faces its heading at once, unlike Unity's agent.
            float step = Mathf.Min(m_Speed * deltaTime, distance - m_StoppingDistance);
            t.position += direction * step;
            m_Velocity = direction * (step / deltaTime);
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (m_UpdateRotation && flat.sqrMagnitude > 1e-8f)
            {
                t.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
