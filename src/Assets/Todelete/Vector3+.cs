/*
 * Extension and helper methods on Vector3 for component-wise arithmetic, projecting 3D positions
 * onto 2D grid coordinates, picking axes and random sampling. Vector3 is passed by value, so every
 * method returns a new value and leaves the caller's vector unchanged.
 */
using System;
using UnityEngine;

public static class Vector3Utils
{
    public static Vector3 MultiplyVectors(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
    /// <summary>
    /// A zero component in b gives infinity or NaN on that axis under float division, and Inverse
    /// below behaves the same for a zero component.
    /// </summary>
    public static Vector3 DivideVectors(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
    public static Vector3 Multiply(this Vector3 a, float factor)
    {
        return new Vector3(a.x * factor, a.y * factor, a.z * factor);
    }
    public static Vector3 Inverse(this Vector3 v)
    {
        return new Vector3(1/v.x, 1/v.y, 1/v.z);
    }
    public static Vector3 CreateVectorWithOneValue(float value)
    {
        return new Vector3(value, value, value);
    }
    /// <summary>
    /// Vector3 is a struct passed by value, so Set changes only the local copy and the caller's
    /// vector stays as it was.
    /// </summary>
    public static Vector3 WithX(this Vector3 vect, float x)
    {
        vect.Set(x, vect.y, vect.z);
        return vect;
    }
    public static Vector3 WithY(this Vector3 vect, float y)
    {
        vect.Set(vect.x, y, vect.z);
        return vect;
    }

    public static Vector2 ToVector2XY(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector2 ToVector2XZ(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

       /// <summary>
       /// The cast truncates toward zero, unlike the floor, ceil and round variants below: for x =
       /// -1.7 it gives -1, floor gives -2, ceil gives -1 and round gives -2.
       /// </summary>
       public static Vector2Int ToVector2IntXZ(this Vector3 v)
    {
        return new Vector2Int((int)v.x, (int)v.z);
    }


    public static Vector2Int ToFloorVector2IntXZ(this Vector3 v)
    {
        return new Vector2Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.z));
    }

    public static Vector2Int ToCeilVector2IntXZ(this Vector3 v)
    {
        return new Vector2Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.z));
    }

    public static Vector2Int ToRoundVector2IntXZ(this Vector3 v)
    {
        return new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.z));
    }

    public static Vector3 GetVectorToOther(this Vector3 v, Vector3 other)
    {
        return other - v;
    }

    /// <summary>
    /// The target is moved to the source height first, so the result has zero Y: from (0,5,0) to
    /// (3,1,4) it is (3,0,4).
    /// </summary>
    public static Vector3 GetVectorToOtherWithSameY(this Vector3 v, Vector3 other)
    {
        return other.WithY(v.y) - v;
    }

    public static Vector3 AbsoluteValues(this Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }

    /// <summary>
    /// Ties go to the lowest axis index, so (3,3,1) gives (0,3). The error path is reached only
    /// when a component is NaN, because every comparison with NaN is false. GetLowestDimension
    /// follows the same rules.
    /// </summary>
    public static (int index, float value) GetBiggestDimension(this Vector3 v)
    {
        if(v.x >= v.y && v.x >= v.z) return (0, v.x);
        if(v.y >= v.x && v.y >= v.z) return (1, v.y);
        if(v.z >= v.x && v.z >= v.y) return (2, v.z);
        Debug.LogError("Nothing is superior or equal ?");
        return (-1, 0);
    }

    public static (int index, float value) GetLowestDimension(this Vector3 v)
    {
        if (v.x <= v.y && v.x <= v.z) return (0, v.x);
        if (v.y <= v.x && v.y <= v.z) return (1, v.y);
        if (v.z <= v.x && v.z <= v.y) return (2, v.z);
        Debug.LogError("Nothing is inferior or equal ?");
        return (-1, 0);
    }

    /// <summary>
    /// Turns the XZ projection a quarter turn and drops Y: (1,7,0) becomes (0,0,1).
    /// </summary>
    public static Vector3 GetPerpendicularIgnoreY(this Vector3 v)
    {
        return new Vector3(-v.z, 0, v.x);
    }

    public static Vector3 OnlyY(this Vector3 v)
    {
        return new Vector3(0, v.y, 0);
    }

    public static Vector3 RandomBetween(Vector3 a, Vector3 b)
    {
        return new Vector3(UnityEngine.Random.Range(a.x, b.x), UnityEngine.Random.Range(a.y, b.y), UnityEngine.Random.Range(a.z, b.z));
    }
}
