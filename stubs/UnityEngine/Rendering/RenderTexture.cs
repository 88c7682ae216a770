// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target that keeps the pixels drawn or copied into it.
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_FreeTemporaries = new List<RenderTexture>();
        private bool m_Created;

        static RenderTexture()
        {
            Engine.ResetDone += () =>
            {
                s_FreeTemporaries.Clear();
                active = null;
            };
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }

        private GraphicsFormat? m_GraphicsFormat;

        // The render target that ReadPixels reads from and Graphics draws to; null is the screen.
        public static RenderTexture active { get; set; }

        public override int width
        {
            get => base.width;
            set
            {
                CheckNotCreated();
                SetSize(value, height);
            }
        }

        public override int height
        {
            get => base.height;
            set
            {
                CheckNotCreated();
                SetSize(width, value);
            }
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public override GraphicsFormat graphicsFormat
        {
            get
            {
                if (m_GraphicsFormat.HasValue)
                {
                    return m_GraphicsFormat.Value;
                }
                switch (format)
                {
                    case RenderTextureFormat.R8: return GraphicsFormat.R8_UNorm;
                    case RenderTextureFormat.BGRA32: return GraphicsFormat.B8G8R8A8_UNorm;
                    case RenderTextureFormat.ARGBFloat: return GraphicsFormat.R32G32B32A32_SFloat;
                    case RenderTextureFormat.Depth: return GraphicsFormat.None;
                    default: return GraphicsFormat.R8G8B8A8_UNorm;
                }
            }
        }

        private void CheckNotCreated()
        {
            if (m_Created)
            {
                throw new InvalidOperationException("Setting the size of an already created render texture is not supported");
            }
        }

        public bool Create()
        {
            // Only marks the texture as created, which blocks later size changes; Unity also
            // allocates the texture on the GPU here.
            m_Created = true;
            return true;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            // Released temporaries stay in this list until an engine reset clears it, while Unity
            // also destroys temporaries left unused for a few frames.
            RenderTexture reused = s_FreeTemporaries.Find(t => t != null && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (reused != null)
            {
                s_FreeTemporaries.Remove(reused);
                return reused;
            }
            RenderTexture texture = new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
            texture.Create();
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_FreeTemporaries.Contains(temp))
            {
                s_FreeTemporaries.Add(temp);
            }
        }
    }
}
