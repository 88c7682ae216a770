/*
 * Extension helpers for Transform hierarchies and horizontal geometry. Child enumeration walks
 * child indices forward or backward. Unless includeInactive is set, it yields only children that
 * are active in the hierarchy. The recursive version builds a depth-first list with each parent
 * before its descendants. The direction, angle and distance helpers forward to the matching
 * Vector3Utils same-y methods, applied to the transform's position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Vector3Utils;
public static class TransformExtension
{
    public static IEnumerable<Transform> GetChildrenRecursively(this Transform transform, bool includeInactive = false)
    {
        // Built eagerly: the whole list exists before return, whereas GetChildren is a lazy
        // iterator.
        List<Transform> transforms = new List<Transform>();
        // Recursion uses the same activity filter, so when an inactive child is excluded, its
        // whole subtree is skipped too.
        foreach (Transform child in transform.GetChildren(includeInactive))
        {
            transforms.Add(child);
            transforms.AddRange(child.GetChildrenRecursively(includeInactive));
        }
        return transforms;
    }
    
    /// <summary>
    /// Lazy iterator that rereads childCount on each step, so changing the hierarchy mid-iteration
    /// can shift indices; DestroyAllChildren takes a ToArray snapshot first for this reason.
    /// </summary>
    public static IEnumerable<Transform> GetChildren(this Transform transform, bool includeInactive = false)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (includeInactive || (!includeInactive && child.gameObject.activeInHierarchy))
            {
                yield return child;
            }
        }
    }
    /// <summary>
    /// Walking backward lets a caller remove the current child without shifting the indices of the
    /// children still to visit.
    /// </summary>
    public static IEnumerable<Transform> GetChildrenFromTheEnd(this Transform transform, bool includeInactive = false)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            if (includeInactive || (!includeInactive && child.gameObject.activeInHierarchy))
            {
                yield return child;
            }
        }
    }

    public static void DestroyAllChildren(this Transform transform,bool immediate=false)
    {
        // Includes inactive children so that every direct child is destroyed, and takes the
        // snapshot before any destroy call.
        foreach (var child in transform.GetChildren(true).ToArray())
        {
            if (immediate)
            {
                GameObjectFactory.Destroy(child.gameObject, immediately: true);
            }
            else
            {
                GameObjectFactory.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns a signed angle in degrees around world up, from thisForward to the target direction.
    /// A target to the right gives about +90 and a target to the left about -90.
    /// </summary>
    public static float GetForwardDeltaYSignedAngleWith(this Vector3 thisPosition, Vector3 thisForward, Vector3 otherPosition)
    {
        return Vector3.SignedAngle(thisForward, Vector3Utils.GetVectorToOtherWithSameY(thisPosition, otherPosition),
                Vector3.up);
    }
    
    public static float GetForwardDeltaYSignedAngleWith(this Transform a, Transform b)
    {
        return GetForwardDeltaYSignedAngleWith(a,
            b.position);
    }
    public static float GetForwardDeltaYSignedAngleWith(this Transform a, Vector3 pos)
    {
        return GetForwardDeltaYSignedAngleWith(a.transform.position,
            a.transform.forward,
            pos);
    }

    public static Quaternion GetYRotationTo(this Transform a, Transform b)
    {
        return GetYRotationTo(a, b.position);
    }

    /// <summary>
    /// Return Quaternion.LookRotation(From a to b with same y as a.position)
    /// </summary>
    /// <param name="a"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Quaternion GetYRotationTo(this Transform a, Vector3 position)
    {
        // Uses world up as the up axis; if the target shares the horizontal position, the look
        // vector is zero.
        return Quaternion.LookRotation(a.position.GetVectorToOtherWithSameY(position), Vector3.up);
    }

    /// <summary>
    /// Return <see cref="GetVectorToOther(Transform, Vector3)"/> from a and b.position.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    public static Vector3 GetVectorToOther(this Transform a, Transform b)
    {
        return a.GetVectorToOther(b.transform.position);
    }

    /// <summary>
    /// Return the vector from a.position to pos.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Vector3 GetVectorToOther(this Transform a, Vector3 pos)
    {
        return a.position.GetVectorToOther(pos);
    }

    public static Vector3 GetVectorToOtherWithSameY(this Transform a, Transform b)
    {
        return a.GetVectorToOtherWithSameY(b.position);
    }

    public static Vector3 GetVectorToOtherWithSameY(this Transform a, Vector3 position)
    {
        return a.position.GetVectorToOtherWithSameY(position);
    }

    public static float GetDistanceWithSameY(this Transform a, Transform b)
    {
        return GetDistanceWithSameY(a.transform, b.position);
    }
    public static float GetDistanceWithSameY(this Transform a, Vector3 pos)
    {
        return a.GetVectorToOtherWithSameY(pos).magnitude;
    }

    public static RectTransform ToRectTransform(this Transform transform)
    {
        // The explicit cast throws InvalidCastException when the transform is not a RectTransform.
        return (RectTransform)transform;
    }
    /// <summary>
    /// Rotate transform to other with same y
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="other"></param>
    public static void LookAtWithSameY(this Transform transform, Transform other)
    {
        LookAtWithSameY(transform,other.position);
    }
    /// <summary>
    /// Rotate transform to other with same y
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="position"></param>
    public static void LookAtWithSameY(this Transform transform, Vector3 position)
    {
        // The look target takes this transform's own height, which keeps the rotation to yaw only.
        transform.LookAt(position.WithY(transform.position.y));
    }
}
