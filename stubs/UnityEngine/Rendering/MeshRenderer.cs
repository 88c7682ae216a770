// Stand-in for UnityEngine.MeshRenderer (Unity engine): draws the mesh of the MeshFilter beside it.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds()
        {
            MeshFilter filter = m_GameObject != null ? m_GameObject.GetComponent<MeshFilter>() : null;
            if (filter == null || filter.sharedMesh == null)
            {
                return null;
            }
            return filter.sharedMesh.bounds;
        }
    }
}
