// Part of the UnityEngine texture stand-ins (Unity engine): how pixels of a format are laid out as bytes, both ways.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    internal sealed class PixelLayout
    {
        // Channels in memory order: 'R', 'G', 'B', 'A'; each 8 bits, or 32-bit floats when IsFloat.
        public readonly string Channels;
        public readonly bool IsFloat;

        private PixelLayout(string channels, bool isFloat)
        {
            Channels = channels;
            IsFloat = isFloat;
        }

        public int BytesPerPixel => Channels.Length * (IsFloat ? 4 : 1);

        public static PixelLayout Of(TextureFormat format)
        {
            switch (format)
            {
                case TextureFormat.Alpha8: return new PixelLayout("A", false);
                case TextureFormat.R8: return new PixelLayout("R", false);
                case TextureFormat.RGB24: return new PixelLayout("RGB", false);
                case TextureFormat.RGBA32: return new PixelLayout("RGBA", false);
                case TextureFormat.ARGB32: return new PixelLayout("ARGB", false);
                case TextureFormat.BGRA32: return new PixelLayout("BGRA", false);
                case TextureFormat.RFloat: return new PixelLayout("R", true);
                case TextureFormat.RGBAFloat: return new PixelLayout("RGBA", true);
                // Only the eight formats listed have a layout here; any other format, such as
                // RGBAHalf, RGB565 or compressed ones that Unity textures accept, throws
                // NotSupportedException here (and likewise for graphics formats below).
                default: throw new NotSupportedException($"Texture format {format} is not supported");
            }
        }

        public static PixelLayout Of(GraphicsFormat format)
        {
            switch (format)
            {
                case GraphicsFormat.R8_SRGB:
                case GraphicsFormat.R8_UNorm:
                    return new PixelLayout("R", false);
                case GraphicsFormat.R8G8B8_SRGB:
                case GraphicsFormat.R8G8B8_UNorm:
                    return new PixelLayout("RGB", false);
                case GraphicsFormat.R8G8B8A8_SRGB:
                case GraphicsFormat.R8G8B8A8_UNorm:
                    return new PixelLayout("RGBA", false);
                case GraphicsFormat.B8G8R8A8_SRGB:
                case GraphicsFormat.B8G8R8A8_UNorm:
                    return new PixelLayout("BGRA", false);
                case GraphicsFormat.R32_SFloat:
                    return new PixelLayout("R", true);
                case GraphicsFormat.R32G32B32A32_SFloat:
                    return new PixelLayout("RGBA", true);
                default:
                    throw new NotSupportedException($"Graphics format {format} is not supported");
            }
        }

        public static GraphicsFormat ToGraphicsFormat(TextureFormat format, bool linear)
        {
            switch (format)
            {
                case TextureFormat.Alpha8:
                case TextureFormat.R8:
                    return linear ? GraphicsFormat.R8_UNorm : GraphicsFormat.R8_SRGB;
                case TextureFormat.RGB24:
                    return linear ? GraphicsFormat.R8G8B8_UNorm : GraphicsFormat.R8G8B8_SRGB;
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                    return linear ? GraphicsFormat.R8G8B8A8_UNorm : GraphicsFormat.R8G8B8A8_SRGB;
                case TextureFormat.BGRA32:
                    return linear ? GraphicsFormat.B8G8R8A8_UNorm : GraphicsFormat.B8G8R8A8_SRGB;
                case TextureFormat.RFloat:
                    return GraphicsFormat.R32_SFloat;
                case TextureFormat.RGBAFloat:
                    return GraphicsFormat.R32G32B32A32_SFloat;
                default:
                    return GraphicsFormat.None;
            }
        }

        // The colour as the format keeps it: 8-bit channels are rounded, missing channels read back as Unity does.
        public Color Quantize(Color c)
        {
            Color result = new Color(Channels.Contains("R") ? c.r : 0f, Channels.Contains("G") ? c.g : 0f, Channels.Contains("B") ? c.b : 0f, Channels.Contains("A") ? c.a : 1f);
            if (Channels == "A")
            {
                result = new Color(1f, 1f, 1f, c.a);
            }
            if (IsFloat)
            {
                return result;
            }
            return new Color(ToByte(result.r) / 255f, ToByte(result.g) / 255f, ToByte(result.b) / 255f, ToByte(result.a) / 255f);
        }

        public byte[] Encode(Color[] pixels)
        {
            int size = BytesPerPixel;
            byte[] data = new byte[pixels.Length * size];
            for (int i = 0; i < pixels.Length; i++)
            {
                for (int c = 0; c < Channels.Length; c++)
                {
                    float value = Channel(pixels[i], Channels[c]);
                    if (IsFloat)
                    {
                        BitConverter.TryWriteBytes(new Span<byte>(data, i * size + c * 4, 4), value);
                    }
                    else
                    {
                        data[i * size + c] = ToByte(value);
                    }
                }
            }
            return data;
        }

        public Color[] Decode(byte[] data, int pixelCount)
        {
            int size = BytesPerPixel;
            if (data.Length < pixelCount * size)
            {
                throw new ArgumentException($"{data.Length} bytes are not enough for {pixelCount} pixels of {size} bytes");
            }
            Color[] pixels = new Color[pixelCount];
            for (int i = 0; i < pixelCount; i++)
            {
                Color color = Channels == "A" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 1f);
                for (int c = 0; c < Channels.Length; c++)
                {
                    float value = IsFloat ? BitConverter.ToSingle(data, i * size + c * 4) : data[i * size + c] / 255f;
                    switch (Channels[c])
                    {
                        case 'R': color.r = value; break;
                        case 'G': color.g = value; break;
                        case 'B': color.b = value; break;
                        case 'A': color.a = value; break;
                    }
                }
                pixels[i] = color;
            }
            return pixels;
        }

        private static float Channel(Color color, char channel)
        {
            switch (channel)
            {
                case 'R': return color.r;
                case 'G': return color.g;
                case 'B': return color.b;
                default: return color.a;
            }
        }

        public static byte ToByte(float value) => (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }
}
