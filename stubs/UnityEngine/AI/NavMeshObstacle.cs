// Stand-in for UnityEngine.AI.NavMeshObstacle (Unity engine): a box that, enabled and carving, cuts its footprint out of the nav mesh.
namespace UnityEngine.AI
{
    public sealed class NavMeshObstacle : Behaviour
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;
        private bool m_Carving;

        public NavMeshObstacle()
        {
            NavMesh.Register(this);
        }

        internal bool Carves => IsAlive(this) && m_Carving && isActiveAndEnabled && !gameObject.transform.root.gameObject.m_IsPrefab;

        internal Bounds WorldBounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector3 size = new Vector3(Mathf.Abs(scale.x * m_Size.x), Mathf.Abs(scale.y * m_Size.y), Mathf.Abs(scale.z * m_Size.z));
                return new Bounds(t.TransformPoint(m_Center), PhysicsWorld.RotatedSize(t.rotation, size));
            }
        }
    }
}
