using UnityEngine;

public static class PhysicsUtils
{
    /// <summary>The mask of the layers that the layer collides with, from the physics collision matrix.</summary>
    public static int GetCollideMaskForLayer(int layer)
    {
        int mask = 0;
        for (int i = 0; i < 32; i++)
        {
            if (!Physics.GetIgnoreLayerCollision(layer, i))
            {
                mask |= 1 << i;
            }
        }
        return mask;
    }
}
