using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public static class Texture2DUtils
{
    public static Texture2D CreateNoBlurWithResizeTexture(Vector2Int size)
    {
        // Point filtering keeps hard pixel edges when the texture is drawn scaled. Clamp stops
        // opposite edges from bleeding into each other.
        Texture2D clone = new Texture2D(size.x, size.y, TextureFormat.ARGB32, 0, true);
        
        clone.filterMode = FilterMode.Point;
        clone.wrapMode = TextureWrapMode.Clamp;
        return clone;
    }


    /// <summary>
    /// The source must be readable for GetPixels to work. The clone uses the default format and
    /// mipmaps, not the source's.
    /// </summary>
    public static Texture2D Clone(Texture2D originalTexture)
    {
        Texture2D clone = new Texture2D(originalTexture.width, originalTexture.height);
        clone.SetPixels(originalTexture.GetPixels());
        clone.Apply();

        return clone;
    }

    public static Texture2D CloneSpriteTexture(Sprite sprite)
    {
        // The size comes from the sprite's rect within its atlas, truncated to int, not from the
        // whole atlas texture.
        Texture2D clone = new Texture2D((int)sprite.textureRect.width, (int)sprite.textureRect.height);
        Color[] pixels = sprite.GetPixelsForSprite();
        clone.SetPixels(pixels);
        clone.Apply();

        return clone;
    }
    /// <summary>
    /// Writes the pixels of sourceTexture into newPixels, horizontally centered, starting at row yOffset.
    /// Columns not covered by sourceTexture are set transparent.
    /// Do not forget to set newPixels on newTexture and call newTexture.Apply().
    /// </summary>
    /// <param name="newTexture">Texture the pixels are meant for.</param>
    /// <param name="sourceTexture">Texture to copy the pixels from.</param>
    /// <param name="yOffset">Vertical offset of the half texture to set.</param>
    /// <param name="newPixels">Existing newPixels.</param>
    private static void SetHalfTextureColor(Texture2D newTexture, Texture2D sourceTexture, int yOffset, Color[] newPixels)
    {
        // Every source row is copied into newPixels starting at row yOffset. Source columns are
        // shifted right by xOffset so the source sits centered.
        Color[] sourcePixels = sourceTexture.GetPixels();
        int newTextureWidth = newTexture.width;
        int sourceTextureWidth = sourceTexture.width;
        // Example: new width 10 and source width 7 give ceil(1.5) = 2. Source columns land in
        // 2..8; columns 0, 1 and 9 are made transparent.
        int xOffset = (int)Math.Ceiling((newTextureWidth - sourceTextureWidth) * .5f);
        for (int y = 0; y < sourceTexture.height; y++)
        {
            for (int x = 0; x < newTextureWidth; x++)
            {
                Color c;
                // A source that is equal or wider is copied without padding.
                // MergeTextureVertically makes the new width the larger of the two, so equal width
                // gives xOffset 0.
                if (sourceTextureWidth < newTextureWidth)
                {
                    if (x < xOffset || x >= xOffset + sourceTextureWidth)
                    {
                        c = new Color(0, 0, 0, 0);
                    }
                    else
                    {
                        int sourceId = y * sourceTextureWidth + x - xOffset;
                        c = sourcePixels[sourceId];
                    }
                }
                else
                {
                    int sourceId = y * sourceTextureWidth + x - xOffset;
                    c = sourcePixels[sourceId];
                }
                // newPixels must hold at least (yOffset + source height) rows of the new width.
                int newId = (yOffset + y) * newTextureWidth + x;
                newPixels[newId] = c;
            }
        }
    }
    /// <summary>
    /// Creates a texture composed of the topTexture above the bottomTexture.
    /// </summary>
    /// <returns>The texture vertically.</returns>
    /// <param name="topTexture">Top texture.</param>
    /// <param name="bottomTexture">Bottom texture.</param>
    public static Texture2D MergeTextureVertically(Texture2D topTexture, Texture2D bottomTexture)
    {
        int topWidth = topTexture.width;
        int bottomWidth = bottomTexture.width;
        // The narrower texture is centered and padded with transparent pixels.
        int newWidth = Math.Max(topWidth, bottomWidth);
        int newHeight = topTexture.height + bottomTexture.height;
        Texture2D newTexture = new Texture2D(newWidth, newHeight);
        Color[] newPixels = new Color[newWidth * newHeight];
        //First half texture

        SetHalfTextureColor(newTexture, bottomTexture, 0, newPixels);
        // GetPixels/SetPixels arrays start at the bottom row. So the bottom texture fills rows
        // from 0, and the top texture starts right after the bottom texture's height.
        SetHalfTextureColor(newTexture, topTexture, bottomTexture.height, newPixels);
        //Merge textures
        newTexture.SetPixels(newPixels);
        newTexture.Apply();
        return newTexture;
    }

    public static Texture2D LoadFile(string path)
    {
        // A missing file is reported here as ArgumentException; read errors from ReadAllBytes pass
        // through unchanged.
        if (!System.IO.File.Exists(path))
        {
            throw new ArgumentException($"{path} doesn't exists.");
        }
        return LoadBytes(System.IO.File.ReadAllBytes(path));
    }

    public static Texture2D LoadBytes(byte[] bytes)
    {

        Texture2D tex = new Texture2D(2, 2); //As bytes can be of any size, temp texture w and h doesn't have a real meaning, it will be modify by  tex.LoadImage(bytes);
        // LoadImage returns false when the bytes are not an image format it can decode.
        if (!tex.LoadImage(bytes)) //LoadImage can return true or false
        {
            throw new InvalidOperationException("Can't read image");
        }
        return tex;
    }

    public static IEnumerator DownloadAndSetPhotoTask(string url, Action<Texture2D> onDownloaded)
    {
        using UnityWebRequest wr = new UnityWebRequest(url);
        // true asks for a readable texture, so GetPixels-based helpers here can be used on the
        // result.
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        wr.downloadHandler = texDl;
        yield return wr.SendWebRequest();
        // Throwing ends the coroutine, so onDownloaded is called only on success. The request is
        // disposed when the enumerator finishes.
        if (wr.result != UnityWebRequest.Result.Success)
        {
            throw new InvalidOperationException($"Can't download image at {url}. Error: {wr.error}");
        }
        Texture2D t = texDl.texture;
        onDownloaded(t);
    }

    public static void SetBlackAndWhite(this Texture2D texture2D)
    {
        Color[] colors = texture2D.GetPixels();
        for (int i = 0; i < colors.Length; i++)
        {
            float value = colors[i].grayscale;
            // Alpha is kept, so transparent areas stay transparent.
            colors[i] = new Color(value, value, value, colors[i].a);
        }
        texture2D.SetPixels(colors);
        texture2D.Apply();
    }

    public static void Multiply(this Texture2D texture2D, Color color)
    {
        Color[] colors = texture2D.GetPixels();
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = colors[i].Multiply(color);
        }

        texture2D.SetPixels(colors);
        texture2D.Apply();
    }


    public static void ClearWithColor(this Texture2D texture2D, Color color)
    {
        // The pixel array is read only to get one entry per pixel; every value is overwritten.
        Color[] colors = texture2D.GetPixels();
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = color;
        }
        texture2D.SetPixels(colors);
        texture2D.Apply();
    }
}
