using UnityEngine;

public static class Vector2Utils
{
    public static float[] ToArray(this Vector2 vector)
    {
        return new float[] { vector.x, vector.y};
    }

    public static Vector2 MultiplyVectors(Vector2 a, Vector2 b)
    {
        return new Vector2(a.x*b.x,a.y*b.y);
    }
    /// <summary>
    /// Return new Vector2(a.x * value, a.y * value);
    /// </summary>
    /// <param name="a"></param>
    /// <param name="value"></param>
    public static Vector2 Multiply(this Vector2Int a,float value)
    {
        return new Vector2(a.x * value, a.y * value);
    }
    /// <summary>
    /// Return new Vector2Int(a.x * value, a.y * value);
    /// </summary>
    /// <param name="a"></param>
    /// <param name="value"></param>
    public static Vector2Int Multiply(this Vector2Int a, int value)
    {
        return new Vector2Int(a.x * value, a.y * value);
    }
    /// <summary>
    /// Cast to integer casting to int (lose after comma numbers).
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector2Int ToVector2Int(this Vector2 v)
    {
        // Truncates toward zero: -1.7 becomes -1, while ToFloorVector2Int gives -2.
        return new Vector2Int((int)v.x, (int)v.y);
    }
    /// <summary>
    /// Cast to integer your vector2 with Mathf.Floor().
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector2Int ToFloorVector2Int(this Vector2 v)
    {
        return new Vector2Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y));
    }
    /// <summary>
    /// Cast to integer your vector2 with Mathf.Ceil().
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector2Int ToCeilVector2Int(this Vector2 v)
    {
        return new Vector2Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y));
    }
    /// <summary>
    /// Cast to integer your vector2 with Mathf.Round().
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector2Int ToRoundVector2Int(this Vector2 v)
    {
        // Mathf.Round sends halves to the even integer: 2.5 gives 2 and 3.5 gives 4.
        return new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
    }
    /// <summary>
    /// Return the Vector3Int of v with y as second component. [x, y, v.y]
    /// </summary>
    /// <param name="v"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static Vector3Int ToVector3WithY(this Vector2Int v, int y)
    {
        return new Vector3Int(v.x, y, v.y);
    }
    /// <summary>
    /// Return the Vector3 of v with y as third component. [x, 0, y]
    /// </summary>
    /// <param name="v"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static Vector3 ToVector3WithY(this Vector2Int v, float y)
    {
        return new Vector3(v.x, y, v.y);
    }
    /// <summary>
    /// Return the Vector3 of v with z as third component. [x, y, z]
    /// </summary>
    /// <param name="v"></param>
    /// <param name="z"></param>
    /// <returns></returns>
    public static Vector3 ToVector3WithZ(this Vector2Int v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }
    /// <summary>
    /// Return the Vector3Int of v with y as third component. [x, 0, y]
    /// </summary>
    /// <param name="v"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static Vector3 ToVector3WithY(this Vector2 v, float y)
    {
        return new Vector3(v.x, y, v.y);
    }
    /// <summary>
    /// Return the Vector3Int of v with 0 as third component. [x, 0, y]
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector3 ToVector3WithY0(this Vector2 v)
    {
        return v.ToVector3WithY(0f);
    }  
    /// <summary>
    /// Return the Vector3Int of v with z as third component. [x, y, z]
    /// </summary>
    /// <param name="v"></param>
    /// <param name="z"></param>
    /// <returns></returns>
    public static Vector3 ToVector3WithZ(this Vector2 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }
    /// <summary>
    /// Return the Vector3Int of v with 0 as third component. [x, y, 0]
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector3 ToVector3WithZ0(this Vector2 v)
    {
        return v.ToVector3WithZ(0f);
    }
    /// <summary>
    /// Return new Vector2(x, v.y).
    /// </summary>
    /// <param name="v"></param>
    /// <param name="x"></param>
    /// <returns></returns>
    public static Vector2 WithX(this Vector2 v, float x)
    {
        return new Vector2(x,v.y);
    }
    /// <summary>
    /// Return new Vector2(v.x, y).
    /// </summary>
    /// <param name="v"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static Vector2 WithY(this Vector2 v, float y)
    {
        return new Vector2(v.x,y);
    }
    /// <summary>
    /// Translate an angle in degree to a normalized vector2d and multiply it by radius.
    /// </summary>
    /// <param name="angleInDeg"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public static Vector2 FromAngle( float angleInDeg, float radius=1f )
    {
        float angleInRad = Mathf.Deg2Rad * angleInDeg;
        return new Vector2( Mathf.Cos(angleInRad) * radius, Mathf.Sin(angleInRad) * radius );
    }
} 
