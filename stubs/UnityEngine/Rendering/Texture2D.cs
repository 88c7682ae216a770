// Stand-in for UnityEngine.Texture2D (Unity engine): a readable 2D texture whose pixels are kept in memory in its format.
using System;
using System.Runtime.InteropServices;
using Unity.Collections;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private TextureFormat m_Format;
        private bool m_Linear;
        private PixelLayout m_Layout;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        // No mipmaps are kept here: only level 0 is read and written.
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Init(width, height, textureFormat, linear);
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear)
        {
            Init(width, height, textureFormat, linear);
        }

        private void Init(int width, int height, TextureFormat textureFormat, bool linear)
        {
            m_Format = textureFormat;
            m_Linear = linear;
            m_Layout = PixelLayout.Of(textureFormat);
            SetSize(width, height);
        }

        public override GraphicsFormat graphicsFormat => PixelLayout.ToGraphicsFormat(m_Format, m_Linear);

        public Color GetPixel(int x, int y) => PixelAt(x, y);

        public Color[] GetPixels() => (Color[])Pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(Pixels, (y + row) * width + x, result, row * blockWidth, blockWidth);
            }
            return result;
        }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are ignored, while Unity clamps or repeats them by
            // the texture's wrap mode.
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            Pixels[y * width + x] = m_Layout.Quantize(color);
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Color[] pixels = Pixels;
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    pixels[(y + row) * width + x + column] = m_Layout.Quantize(colors[row * blockWidth + column]);
                }
            }
        }

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                throw new ArgumentException($"Texture rectangle is out of bounds ({x}+{blockWidth} > {width} or {y}+{blockHeight} > {height})");
            }
        }

        // Uploads to the GPU in Unity; the pixels here are already where they are read from.
        public void Apply()
        {
        }

        /// <summary>
        /// Both arguments are ignored, whereas in Unity makeNoLongerReadable set to true makes the
        /// pixels unreadable from script afterwards.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        // Reads a rectangle of the active render target (RenderTexture.active, or the screen) into this texture.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Texture target = RenderTexture.active;
            int sourceX = Mathf.RoundToInt(source.x);
            int sourceY = Mathf.RoundToInt(source.y);
            int readWidth = Mathf.RoundToInt(source.width);
            int readHeight = Mathf.RoundToInt(source.height);
            // With no active render target every pixel read gets this one colour, where Unity
            // reads the real screen contents.
            Color screenColor = Camera.ScreenColor();
            Color[] pixels = Pixels;
            for (int row = 0; row < readHeight; row++)
            {
                for (int column = 0; column < readWidth; column++)
                {
                    int x = destX + column;
                    int y = destY + row;
                    if (x < 0 || y < 0 || x >= width || y >= height)
                    {
                        continue;
                    }
                    Color color = target != null ? target.PixelAt(sourceX + column, sourceY + row) : screenColor;
                    pixels[y * width + x] = m_Layout.Quantize(color);
                }
            }
        }

        // A copy of the pixels as bytes in the texture's format, bottom row first.
        public NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            // Writes to the returned array don't reach the texture, unlike Unity, whose array
            // views the texture's own memory.
            byte[] bytes = m_Layout.Encode(Pixels);
            return NativeArray<T>.Wrap(MemoryMarshal.Cast<byte, T>(bytes).ToArray());
        }

        // Replaces size, format and pixels with decoded ones (ImageConversion.LoadImage).
        internal void Load(int newWidth, int newHeight, Color[] pixels)
        {
            SetSize(newWidth, newHeight);
            Color[] target = Pixels;
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = m_Layout.Quantize(pixels[i]);
            }
        }

        internal void ChangeFormat(TextureFormat newFormat)
        {
            m_Format = newFormat;
            m_Layout = PixelLayout.Of(newFormat);
        }
    }
}
