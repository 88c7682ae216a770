// Stand-in for Unity.AI.Navigation.NavMeshSurface (AI Navigation package): holds the nav mesh it built (the stand-in's nav mesh is the floor).
using UnityEngine;
using UnityEngine.AI;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        private NavMeshData m_NavMeshData;

        public void BuildNavMesh()
        {
            m_NavMeshData = new NavMeshData { name = name };
        }
    }
}
