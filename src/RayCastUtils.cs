/*
 * Line-of-sight queries against physics colliders between two points, limited to the layers in a
 * mask.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RayCastUtils
{
    public static IEnumerable<GameObject> GetAllGameObjectsBetweenTwoPos(Vector3 pos, Vector3 otherPos, int mask, IEnumerable<GameObject> except = null)
    {
        Vector3 toOtherVector = pos.GetVectorToOther(otherPos);
        // The ray starts at pos, points along the vector from GetVectorToOther and stops after
        // that vector's length, so only colliders on mask layers between the two points are hit.
        IEnumerable<RaycastHit> raycastHits = Physics.RaycastAll(new Ray(pos, toOtherVector.normalized), toOtherVector.magnitude, mask);
        IEnumerable<GameObject> gameObjects = raycastHits.Select(h => h.transform.gameObject);
        // The filter is lazy: except is checked when the result is enumerated, and a null except
        // keeps every hit.
        gameObjects = gameObjects.Where(h => except == null || !except.Contains(h));
        return gameObjects;
    }

    public static bool IsThereAnObjectBetweenTwoPos(Vector3 pos, Vector3 otherPos, int mask)
    {
        Vector3 toOtherVector = pos.GetVectorToOther(otherPos);
        return Physics.Raycast(new Ray(pos, toOtherVector.normalized), toOtherVector.magnitude, mask);
    }
}
