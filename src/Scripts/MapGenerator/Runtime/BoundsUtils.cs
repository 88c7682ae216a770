using System;
using UnityEngine;

public static class BoundsUtils
{
    public static Vector3 GetRandomPosition(Bounds bounds)
    {
        return new Vector3(
            UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
            UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
            UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
    }

    /// <summary>
    /// The world bounds that encapsulate the colliders of the game object and its children.
    /// Empty bounds at the game object's position if there is none.
    /// </summary>
    public static Bounds ComputeEncapsulateChildrenBounds(GameObject gameObject, bool includeInactive, bool ignoreTriggers, Func<Collider, bool> filter = null)
    {
        Bounds? bounds = null;
        foreach (Collider collider in gameObject.GetComponentsInChildren<Collider>(includeInactive))
        {
            if (ignoreTriggers && collider.isTrigger)
                continue;
            if (filter != null && !filter(collider))
                continue;

            if (bounds.HasValue)
            {
                Bounds encapsulated = bounds.Value;
                encapsulated.Encapsulate(collider.bounds);
                bounds = encapsulated;
            }
            else
            {
                bounds = collider.bounds;
            }
        }
        return bounds ?? new Bounds(gameObject.transform.position, Vector3.zero);
    }
}
