using UnityEngine;

public static class ExtDebug
{
    /// <summary>Draws the box at the start and at the end of a box cast, and the lines between their corners.</summary>
    public static void DrawBoxCastBox(Vector3 origin, Vector3 halfExtents, Quaternion orientation, Vector3 direction, float distance, Color color)
    {
        direction.Normalize();
        Vector3[] startCorners = GetBoxCorners(origin, halfExtents, orientation);
        Vector3[] endCorners = GetBoxCorners(origin + direction * distance, halfExtents, orientation);

        DrawBox(startCorners, color);
        DrawBox(endCorners, color);
        for (int i = 0; i < 8; i++)
        {
            Debug.DrawLine(startCorners[i], endCorners[i], color);
        }
    }

    // Corner i has the sign of the x half extent from bit 0, of y from bit 1, of z from bit 2.
    private static Vector3[] GetBoxCorners(Vector3 center, Vector3 halfExtents, Quaternion orientation)
    {
        Vector3[] corners = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            Vector3 local = new Vector3(
                (i & 1) == 0 ? -halfExtents.x : halfExtents.x,
                (i & 2) == 0 ? -halfExtents.y : halfExtents.y,
                (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
            corners[i] = center + orientation * local;
        }
        return corners;
    }

    // An edge joins two corners that differ by one bit.
    private static void DrawBox(Vector3[] corners, Color color)
    {
        for (int i = 0; i < 8; i++)
        {
            for (int bit = 1; bit < 8; bit <<= 1)
            {
                if ((i & bit) == 0)
                {
                    Debug.DrawLine(corners[i], corners[i | bit], color);
                }
            }
        }
    }
}
