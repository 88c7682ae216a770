// Stand-in for UnityEngine.AI.NavMeshHit (Unity engine): the point a nav mesh query found.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        internal Vector3 m_Position;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal int m_Mask;
        internal bool m_Hit;

        public Vector3 position
        {
            get => m_Position;
            set => m_Position = value;
        }

        public Vector3 normal
        {
            get => m_Normal;
            set => m_Normal = value;
        }

        public float distance
        {
            get => m_Distance;
            set => m_Distance = value;
        }

        public int mask
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public bool hit
        {
            get => m_Hit;
            set => m_Hit = value;
        }
    }
}
