/*
 * Sets an animator wrapper's locomotion parameters from a world-space velocity, writing only the
 * parameters the animator defines, and reads the planar movement pair back.
 */
using UnityEngine;

public static class WalkAnimationUtils
{
    private const string XMovementParameterName = "XMovement";
    private const string ZMovementParameterName = "ZMovement";

    public static Vector2? GetXZMovement(AnimatorWrapper animatorWrapper)
    {
        if (animatorWrapper.IsParameterDefined(XMovementParameterName))
        {
            return new Vector2(animatorWrapper.GetFloat(XMovementParameterName), animatorWrapper.GetFloat(ZMovementParameterName));
        }
        return null;
    }

    /// <summary>
    /// X and Z are the velocity projected on the parent's right and forward axes. A velocity of
    /// parent.forward * 2 gives XMovement 0, ZMovement 2 and MoveSpeed 2, and Walk is true for any
    /// nonzero speed.
    /// </summary>
    public static void UpdateWalkAnimationParameters(Transform parent, AnimatorWrapper animatorWrapper, Vector3 velocity)
    {
        if (animatorWrapper.IsParameterDefined("Walk"))
        {
            animatorWrapper.SetBool("Walk", velocity.magnitude > 0);
        }
        if (animatorWrapper.IsParameterDefined("MoveSpeed"))
        {
            animatorWrapper.SetFloat("MoveSpeed", velocity.magnitude);
        }

        if (animatorWrapper.IsParameterDefined(XMovementParameterName))
        {
            float xMovement = Vector3.Dot(parent.right, velocity);
            animatorWrapper.SetFloat(XMovementParameterName, xMovement);
        }
        if (animatorWrapper.IsParameterDefined(ZMovementParameterName))
        {
            float zMovement = Vector3.Dot(parent.forward, velocity);
            animatorWrapper.SetFloat(ZMovementParameterName, zMovement);
        }
    }
}
