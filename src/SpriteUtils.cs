/*
 * Helpers that build sprites from textures with a chosen pivot, read a sprite's pixels, and scale
 * a transform so its bounds reach a target size.
 */
using System;
using UnityEngine;

public static class SpriteUtils
{
    public enum PivotType
    {
        CenterLeft,
        CenterRight,
        Center
    }

    public enum ScaleKind
    {
        ScaleOnlyX,
        ScaleOnlyY,
        ScaleBothAxis,
        KeepRatioMin,
        KeepRatioMax
    }

    private static Vector2 GetPivotVector(PivotType pivotType)
    {
        // Pivots are relative to the sprite rect: (0, 0.5) is the middle of the left edge.
        return pivotType switch
        {
            PivotType.Center => new Vector2(.5f, .5f),
            PivotType.CenterRight => new Vector2(1, .5f),
            PivotType.CenterLeft => new Vector2(0, .5f),
            _ => throw new NotImplementedException($"Unknown pivot {pivotType}")
        };
    }

    public static Sprite CreateSpriteFromTexture(Texture2D texture, PivotType pivotType = PivotType.Center)
    {
        Vector2 pivotVector = GetPivotVector(pivotType);
        // Uses 1 pixel per unit, so a 256x128 texture gives a sprite 256 by 128 world units.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivotVector, 1.0f);
    }

    public static Sprite CloneSprite(Sprite sprite, PivotType pivotType = PivotType.Center)
    {
        Vector2 pivotVector = GetPivotVector(pivotType);
        // Reuses the source's texture and rectangle, with the pivot and pixels per unit set again.
        return Sprite.Create(sprite.texture, sprite.textureRect, pivotVector, 1.0f);
    }

    public static Color[] GetPixelsForSprite(this Sprite sprite)
    {
        // The rect values are truncated to ints, and GetPixels needs a readable texture.
        return sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, (int)sprite.textureRect.width, (int)sprite.textureRect.height);
    }

    public static void ScaleTransformWithBoundsToHaveThisSize(Transform transform, Bounds bounds, Vector2 size, ScaleKind scaleKind = ScaleKind.KeepRatioMin)
    {
        float actualWidth = bounds.size.x;
        float actualHeight = bounds.size.y;
        float wantedWidth = size.x;
        float wantedHeight = size.y;
        // An axis of zero size keeps factor 1 instead of dividing by zero.
        float factorWidth = actualWidth == 0 ? 1 : wantedWidth / actualWidth;
        float factorHeight = actualHeight == 0 ? 1 : wantedHeight / actualHeight;
        Vector2 scaleFactors;
        if (scaleKind == ScaleKind.ScaleOnlyX)
        {
            scaleFactors = new Vector2(factorWidth, 1);
        }
        else if (scaleKind == ScaleKind.ScaleOnlyY)
        {
            scaleFactors = new Vector2(1, factorHeight);
        }
        else if (scaleKind == ScaleKind.ScaleBothAxis)
        {
            scaleFactors = new Vector2(factorWidth, factorHeight);
        }
        else
        {
            float ratio;
            // Example: bounds 4x2 and target 2x2 give factors 0.5 and 1. KeepRatioMin uses 0.5, so
            // the result fits inside 2x2. KeepRatioMax uses 1, so the result covers it.
            if (scaleKind == ScaleKind.KeepRatioMin)
            {
                ratio = Math.Min(factorWidth, factorHeight);
            }
            else if (scaleKind == ScaleKind.KeepRatioMax)
            {
                ratio = Math.Max(factorWidth, factorHeight);
            }
            else
            {
                throw new NotImplementedException($"Scale kind {scaleKind} is not known.");
            }
            scaleFactors = new Vector2(ratio, ratio);
        }
        // The factors multiply the current local scale, and z is left unchanged.
        transform.localScale = Vector3.Scale(transform.localScale, new Vector3(scaleFactors.x, scaleFactors.y, 1));
    }

    public static void ScaleSpriteRendererToHaveThisSize(SpriteRenderer spriteRenderer, Vector2 size, ScaleKind scaleKind = ScaleKind.KeepRatioMin)
    {
        ScaleTransformWithBoundsToHaveThisSize(spriteRenderer.transform, spriteRenderer.bounds, size, scaleKind);
    }

    public static Vector2 GetActualSize(SpriteRenderer spriteRenderer)
    {
        // size is the draw size that SpriteRenderer uses in sliced and tiled draw modes.
        return spriteRenderer.size;
    }
}
