// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a mesh with bones; no skinning runs here, so the mesh stays in its bind pose.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        // Snapshot of the mesh as it is drawn now: the bind pose, as no animation deforms it here.
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);

        public void BakeMesh(Mesh mesh, bool useScale)
        {
            mesh.Clear();
            if (sharedMesh == null)
            {
                return;
            }
            mesh.CopyFrom(sharedMesh);
            if (useScale)
            {
                Vector3 scale = transform.lossyScale;
                Vector3[] vertices = mesh.vertices;
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i] = Vector3.Scale(vertices[i], scale);
                }
                mesh.vertices = vertices;
                mesh.RecalculateBounds();
            }
        }

        internal override Bounds? LocalBounds() => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;
    }
}
