// Stand-in for UnityEngine.ImageConversion (Unity engine): real PNG/JPG files to and from textures (through StbImageSharp / StbImageWriteSharp).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public static class ImageConversion
    {
        // The array holds raw pixels in the given format, bottom row first as textures keep them.
        public static byte[] EncodeArrayToJPG(byte[] array, GraphicsFormat format, uint width, uint height, uint rowBytes = 0, int quality = 75)
            => Encode(DecodeArray(array, format, width, height, rowBytes), (int)width, (int)height, false, true, quality);

        // Replaces the texture's size and pixels with the decoded image (PNG, JPG, BMP, TGA...); false when the data isn't an image.
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

        /// <summary>
        /// markNonReadable is ignored in this stub: the texture stays readable either way, whereas
        /// in Unity true drops the texture's CPU-side copy of the pixels after upload.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null)
            {
                return false;
            }
            Color[] pixels = FlipRows(PixelLayout.Of(TextureFormat.RGBA32).Decode(image.Data, image.Width * image.Height), image.Width, image.Height);
            // Unity loads PNG into RGBA32 and JPG into RGB24.
            bool isJpeg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            tex.ChangeFormat(isJpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32);
            tex.Load(image.Width, image.Height, pixels);
            return true;
        }

        private static Color[] DecodeArray(byte[] array, GraphicsFormat format, uint width, uint height, uint rowBytes)
        {
            PixelLayout layout = PixelLayout.Of(format);
            int packedRow = (int)width * layout.BytesPerPixel;
            int stride = rowBytes == 0 ? packedRow : (int)rowBytes;
            byte[] packed = array;
            if (stride != packedRow)
            {
                packed = new byte[packedRow * height];
                for (int y = 0; y < height; y++)
                {
                    Array.Copy(array, y * stride, packed, y * packedRow, packedRow);
                }
            }
            return layout.Decode(packed, (int)(width * height));
        }

        // Image files go top row first; textures bottom row first.
        private static Color[] FlipRows(Color[] pixels, int width, int height)
        {
            Color[] result = new Color[pixels.Length];
            for (int y = 0; y < height; y++)
            {
                Array.Copy(pixels, y * width, result, (height - 1 - y) * width, width);
            }
            return result;
        }

        private static byte[] Encode(Color[] pixels, int width, int height, bool alpha, bool jpeg, int quality)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException($"Can't encode an image of {width}x{height} pixels");
            }
            PixelLayout layout = PixelLayout.Of(alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24);
            byte[] data = layout.Encode(FlipRows(pixels, width, height));
            StbImageWriteSharp.ColorComponents components = alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
            using MemoryStream stream = new MemoryStream();
            ImageWriter writer = new ImageWriter();
            if (jpeg)
            {
                writer.WriteJpg(data, width, height, components, stream, Mathf.Clamp(quality, 1, 100));
            }
            else
            {
                writer.WritePng(data, width, height, components, stream);
            }
            return stream.ToArray();
        }
    }
}
