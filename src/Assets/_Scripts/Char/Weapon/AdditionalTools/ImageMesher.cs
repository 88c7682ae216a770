/*
 * Builds a flat, two-sided mesh shaped like a sprite's opaque pixels. It lays one vertex grid over
 * the sprite's pixel rect and copies it for the back side. Each pixel that is opaque enough then
 * gets a quad on both sides.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ImageMesher
{
    /// <summary>
    /// Pixels with alpha below this are left out; alpha exactly 0.5 is kept.
    /// </summary>
    private const float MinAlpha = 0.5f;

    /// <summary>
    /// A flat mesh that has the shape of the sprite's opaque pixels, seen from both sides, `width` wide and centered on the sprite's pivot.
    /// Its uvs map the sprite's texture.
    /// </summary>
    public static Mesh Generate(Sprite sprite, float width)
    {
        Texture2D texture = sprite.texture;
        Rect rect = sprite.rect;
        int pixelWidth = Mathf.RoundToInt(rect.width);
        int pixelHeight = Mathf.RoundToInt(rect.height);
        int startX = Mathf.RoundToInt(rect.x);
        int startY = Mathf.RoundToInt(rect.y);
        // Pixels stay square, so the height follows the sprite's aspect: for a 4x2 pixel rect and
        // width 1, each pixel is 0.25 and the mesh is 0.5 high.
        float pixelSize = width / pixelWidth;

        // One grid of vertices for the front, one for the back.
        int gridVertexCount = (pixelWidth + 1) * (pixelHeight + 1);
        // The sides get separate vertices so that RecalculateNormals gives each side its own
        // normal; shared vertices would average opposite normals.
        Vector3[] vertices = new Vector3[gridVertexCount * 2];
        Vector2[] uvs = new Vector2[gridVertexCount * 2];
        for (int y = 0; y <= pixelHeight; y++)
        {
            for (int x = 0; x <= pixelWidth; x++)
            {
                // For a 4x2 rect the rows hold 5 vertices, so vertex (2, 1) is index 7 and its
                // back copy is 7 + 15 = 22.
                int index = y * (pixelWidth + 1) + x;
                // The pivot is in pixels from the rect's corner: with pivot (2, 1) and 0.25 per
                // pixel, vertex (0, 0) sits at (-0.5, -0.25).
                Vector3 position = new Vector3((x - sprite.pivot.x) * pixelSize, (y - sprite.pivot.y) * pixelSize, 0f);
                Vector2 uv = new Vector2((startX + x) / (float)texture.width, (startY + y) / (float)texture.height);
                vertices[index] = position;
                vertices[gridVertexCount + index] = position;
                uvs[index] = uv;
                uvs[gridVertexCount + index] = uv;
            }
        }

        List<int> triangles = new List<int>();
        for (int y = 0; y < pixelHeight; y++)
        {
            for (int x = 0; x < pixelWidth; x++)
            {
                // GetPixel needs the texture to be readable on the CPU.
                if (texture.GetPixel(startX + x, startY + y).a < MinAlpha)
                    continue;

                // Pixel (1, 0) of a 4x2 rect uses corners 1, 2, 6 and 7. Vertices of skipped
                // pixels stay in the mesh without being used by any triangle.
                int bottomLeft = y * (pixelWidth + 1) + x;
                int bottomRight = bottomLeft + 1;
                int topLeft = bottomLeft + pixelWidth + 1;
                int topRight = topLeft + 1;

                // Front (facing -z)
                triangles.AddRange(new[] { bottomLeft, topLeft, topRight, bottomLeft, topRight, bottomRight });
                // Back (facing +z)
                triangles.AddRange(new[]
                {
                    gridVertexCount + bottomLeft, gridVertexCount + topRight, gridVertexCount + topLeft,
                    gridVertexCount + bottomLeft, gridVertexCount + bottomRight, gridVertexCount + topRight
                });
            }
        }

        Mesh mesh = new Mesh();
        mesh.name = $"{sprite.name} mesh";
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }
}
