// Stand-in for UnityEngine.AI.NavMeshData (Unity engine): the baked nav mesh that a NavMeshSurface holds.
namespace UnityEngine.AI
{
    public sealed class NavMeshData : Object
    {
    }
}
