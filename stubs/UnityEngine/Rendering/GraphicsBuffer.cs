// Stand-in for UnityEngine.GraphicsBuffer (Unity engine): a GPU buffer; the game only imports its members (`using static`) and names none of them.
namespace UnityEngine
{
    public sealed class GraphicsBuffer
    {
        private GraphicsBuffer()
        {
        }
    }
}
