// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a mesh with bones; no skinning runs here, so the mesh stays in its bind pose.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds? LocalBounds() => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;
    }
}
