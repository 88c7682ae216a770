// Stand-in for UnityEngine.AI.NavMeshPath (Unity engine): the corners of a computed path (straight: start and end).
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners => (Vector3[])m_Corners.Clone();
    }
}
