// Stand-in for UnityEngine.MeshFilter (Unity engine): the mesh a MeshRenderer draws, with Unity's per-filter copy on `mesh`.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_OwnsMesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                m_OwnsMesh = false;
            }
        }

        // The filter's own copy of its mesh, made on first access (a new empty mesh when there is none), as Unity does.
        public Mesh mesh
        {
            get
            {
                if (!IsAlive(m_Mesh))
                {
                    m_Mesh = new Mesh();
                    m_OwnsMesh = true;
                }
                else if (!m_OwnsMesh)
                {
                    Mesh copy = new Mesh { name = m_Mesh.name + " Instance" };
                    copy.CopyFrom(m_Mesh);
                    m_Mesh = copy;
                    m_OwnsMesh = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_OwnsMesh = true;
            }
        }
    }
}
