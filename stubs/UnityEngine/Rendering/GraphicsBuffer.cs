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
            Vertex = 1,
            Index = 2,
            CopySource = 4,
            CopyDestination = 8,
            Structured = 16,
            Raw = 32,
            Append = 64,
            Counter = 128,
            IndirectArguments = 256,
            Constant = 512
        }
    }
}
