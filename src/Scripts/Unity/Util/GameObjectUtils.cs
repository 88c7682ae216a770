/*
 * Helpers over GameObjects: dropping destroyed ones, picking the nearest one, building a hierarchy
 * path and searching up the parents for a component or interface.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectUtils
{
    public static int RemoveDestroyedGameObjects(this List<GameObject> list)
    {
        // Unity's bool conversion treats destroyed objects as false. Returns how many were
        // removed.
        return list.RemoveAll(g => !g);
    }

    public static IEnumerable<GameObject> GetWithoutDestroyed(this IEnumerable<GameObject> enumerable)
    {
        return enumerable.Where(g => g);
    }

    public static GameObject GetCloser(this IEnumerable<GameObject> enumerable, Vector3 position)
    {
        // Sorts the whole sequence; empty input returns null.
        return enumerable.OrderBy(g => g.transform.GetDistanceWithSameY(position)).FirstOrDefault();
    }

    #region Path

    public static string GetFullPath(this GameObject obj)
    {
        // Names are prepended while climbing to the root, so child B under root A gives /A/B.
        string path = $"/{obj.name}";
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = $"/{obj.name}{path}";
        }
        return path;
    }

    #endregion
    #region Finder

    /// <summary>
    /// Find the first T in the gameOject and its parents
    /// </summary>
    public static T GetComponentOrInterfaceInParent<T>(this GameObject obj)
    {
        while (obj) // GameObject is destroyed => null comparaison
        {
            // TryGetComponent accepts interface types, so T need not be a Component.
            if (obj.TryGetComponent<T>(out var component))
                return component;
            obj = obj.transform.parent ? obj.transform.parent.gameObject : null;
        }
        return default;
    }

    #endregion
}
