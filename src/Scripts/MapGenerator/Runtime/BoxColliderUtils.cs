using UnityEngine;

public static class BoxColliderUtils
{
    /// <summary>Sets the box collider so that it covers the world bounds.</summary>
    public static void SetToEncapsulateBounds(BoxCollider boxCollider, Bounds bounds)
    {
        Transform transform = boxCollider.transform;
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        Bounds localBounds = new Bounds(transform.InverseTransformPoint(min), Vector3.zero);
        for (int i = 1; i < 8; i++)
        {
            Vector3 corner = new Vector3(
                (i & 1) == 0 ? min.x : max.x,
                (i & 2) == 0 ? min.y : max.y,
                (i & 4) == 0 ? min.z : max.z);
            localBounds.Encapsulate(transform.InverseTransformPoint(corner));
        }
        boxCollider.center = localBounds.center;
        boxCollider.size = localBounds.size;
    }

    /// <summary>Sets the box collider so that it covers the non trigger colliders of its active children.</summary>
    public static void SetToEncapsulateChildrenBounds(BoxCollider boxCollider)
    {
        SetToEncapsulateBounds(boxCollider, BoundsUtils.ComputeEncapsulateChildrenBounds(boxCollider.gameObject, false, true));
    }
}
