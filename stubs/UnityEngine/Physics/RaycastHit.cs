// Stand-in for UnityEngine.RaycastHit (Unity engine): what a ray or sweep query hit.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's RaycastHit, this one carries no triangle index, barycentric coordinate or
    /// texture coordinate.
    /// </summary>
    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point
        {
            get => m_Point;
            set => m_Point = value;
        }

        public Vector3 normal
        {
            get => m_Normal;
            set => m_Normal = value;
        }

        public float distance => m_Distance;

        public Collider collider => m_Collider;

        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;

        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }
}
