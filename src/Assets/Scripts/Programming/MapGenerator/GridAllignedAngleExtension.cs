/*
 * Converts the four grid-aligned rotation values to degrees: Zero 0, Quarter 90, Half 180,
 * ThreeQuarter 270. Any other value throws NotImplementedEnumException instead of returning an
 * angle.
 */
using UnityEngine;

namespace MapGenerator
{
    public static class GridAllignedAngleExtension
    {
        public static float GetAngle(this GridAllignedAngle gridAllignedAngle)
        {
            switch (gridAllignedAngle)
            {
                case GridAllignedAngle.Zero:
                    return 0f;
                case GridAllignedAngle.Quarter:
                    return 90f;
                case GridAllignedAngle.Half:
                    return 180f;
                case GridAllignedAngle.ThreeQuarter:
                    return 270f;
                default:
                    throw new NotImplementedEnumException(gridAllignedAngle);
            }
        }
    }
}
