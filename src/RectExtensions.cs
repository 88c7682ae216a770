/*
 * Maps a Rect between local and world space by converting its min and max corners with a
 * Transform; z is dropped.
 */
using UnityEngine;

public static class RectExtensions
{
    public static Rect Transform(this Rect r, Transform transform)
    {
        // Only two corners are mapped, so a mirrored axis yields a negative width or height.
        return new Rect
        {
            min = transform.TransformPoint(r.min),
            max = transform.TransformPoint(r.max)
        };
    }

    public static Rect InverseTransform(this Rect r, Transform transform)
    {
        return new Rect
        {
            min = transform.InverseTransformPoint(r.min),
            max = transform.InverseTransformPoint(r.max)
        };
    }
}
