// Stand-in for UnityEngine.ContactPoint (Unity engine): one point where two colliders touch.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal Collider m_ThisCollider;
        internal Collider m_OtherCollider;
        internal float m_Separation;

        public Vector3 point => m_Point;

        // Points away from the other collider, towards this one.
        public Vector3 normal => m_Normal;
    }
}
