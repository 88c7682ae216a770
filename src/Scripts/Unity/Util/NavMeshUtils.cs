using System;
using UnityEngine;
using UnityEngine.AI;

public static class NavMeshUtils
{
    /// <summary>The closest position on the nav mesh within maxDistance, or null if there is none.</summary>
    public static Vector3? GetValidClosestPosition(Vector3 position, float maxDistance)
    {
        if (NavMesh.SamplePosition(position, out NavMeshHit hit, maxDistance, NavMesh.AllAreas))
        {
            return hit.position;
        }
        return null;
    }

    /// <summary>
    /// Tries random positions in the radius around the position until one is on the nav mesh (within maxDistance)
    /// and accepted by the optional isValid. Null if none was found in tryCount tries.
    /// </summary>
    public static Vector3? TryRandomPositionArroundUntilFoundOne(Vector3 position, float radius, float maxDistance = 1f, int tryCount = 10, Func<Vector3, bool> isValid = null)
    {
        for (int i = 0; i < tryCount; i++)
        {
            Vector3 randomPosition = position + (UnityEngine.Random.insideUnitCircle * radius).ToVector3WithY0();
            Vector3? validPosition = GetValidClosestPosition(randomPosition, maxDistance);
            if (validPosition.HasValue && (isValid == null || isValid(validPosition.Value)))
            {
                return validPosition;
            }
        }
        return null;
    }
}
