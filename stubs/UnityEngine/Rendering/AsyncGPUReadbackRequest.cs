// Stand-in for UnityEngine.Rendering.AsyncGPUReadbackRequest (Unity engine): a finished read of a texture's pixels.
using System;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace UnityEngine.Rendering
{
    public struct AsyncGPUReadbackRequest
    {
        private readonly byte[] m_Data;

        internal AsyncGPUReadbackRequest(byte[] data, int width, int height, bool hasError)
        {
            m_Data = data;
            this.width = width;
            this.height = height;
            this.hasError = hasError;
        }

        /// <summary>
        /// done is always true here, since the request is built already finished; in Unity it turns
        /// true only after the GPU has returned the data, which takes one or more frames.
        /// </summary>
        public bool done => true;

        public bool hasError { get; }

        public int width { get; }

        public int height { get; }

        // The pixels in the requested format, bottom row first.
        public NativeArray<T> GetData<T>(int layer = 0) where T : struct
        {
            if (hasError || m_Data == null)
            {
                throw new InvalidOperationException("Cannot access the data as it is not available");
            }
            if (layer != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(layer));
            }
            return NativeArray<T>.Wrap(MemoryMarshal.Cast<byte, T>(m_Data).ToArray());
        }
    }
}
