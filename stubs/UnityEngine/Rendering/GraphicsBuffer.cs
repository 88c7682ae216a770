// Stand-in for UnityEngine.GraphicsBuffer (Unity engine): a GPU buffer; the game only imports its members (`using static`), so only its Target kinds are here.
using System;

namespace UnityEngine
{
    public sealed class GraphicsBuffer
    {
        private GraphicsBuffer()
        {
        }

        [Flags]
        public enum Target
        {
            Index = 2
        }
    }
}
