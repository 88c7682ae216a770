// Stand-in for UnityEngine.Rendering.AsyncGPUReadback (Unity engine): reads a texture's pixels back; here the read completes at once.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine.Rendering
{
    public static class AsyncGPUReadback
    {
        public static AsyncGPUReadbackRequest Request(Texture src, int mipIndex, GraphicsFormat dstFormat, Action<AsyncGPUReadbackRequest> callback = null)
        {
            AsyncGPUReadbackRequest request = new AsyncGPUReadbackRequest(null, 0, 0, true);
            if (src != null)
            {
                try
                {
                    byte[] data = PixelLayout.Of(dstFormat).Encode(src.Pixels);
                    request = new AsyncGPUReadbackRequest(data, src.width, src.height, false);
                }
                catch (NotSupportedException)
                {
                    // A format the read can't convert to: the request fails, as on the GPU.
                }
            }
            callback?.Invoke(request);
            return request;
        }
    }
}
