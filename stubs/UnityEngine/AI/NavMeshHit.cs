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

        /// <summary>
        /// Unity's NavMeshHit also has normal, distance, mask and hit; only position is exposed
        /// here.
        /// </summary>
        public Vector3 position
        {
            get => m_Position;
            set => m_Position = value;
        }
    }
}
