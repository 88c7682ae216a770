// Stand-in for UnityEngine.Texture (Unity engine): the size, sampling settings and pixels that all textures share.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;
        private Color[] m_Pixels;

        protected Texture()
        {
        }

        public virtual int width
        {
            get => m_Width;
            set => throw new NotImplementedException("Setting the width of this texture is not supported");
        }

        public virtual int height
        {
            get => m_Height;
            set => throw new NotImplementedException("Setting the height of this texture is not supported");
        }

        public virtual GraphicsFormat graphicsFormat => GraphicsFormat.None;

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        // Pixels, bottom row first as Unity keeps them; made on first use.
        internal Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color[m_Width * m_Height];
                }
                return m_Pixels;
            }
            set => m_Pixels = value;
        }

        internal void SetSize(int newWidth, int newHeight)
        {
            if (newWidth < 0 || newHeight < 0)
            {
                throw new ArgumentException($"Texture size {newWidth}x{newHeight} is not valid");
            }
            m_Width = newWidth;
            m_Height = newHeight;
            m_Pixels = null;
        }

        internal Color PixelAt(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            x = Wrap(x, m_Width);
            y = Wrap(y, m_Height);
            return Pixels[y * m_Width + x];
        }

        private int Wrap(int value, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                value %= size;
                return value < 0 ? value + size : value;
            }
            return Mathf.Clamp(value, 0, size - 1);
        }

        internal void Fill(Color color)
        {
            Color[] pixels = Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
        }
    }
}
