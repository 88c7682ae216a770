using System;

public static class RandomExtension
{
    /// <summary>A float between 0 (included) and 1 (excluded).</summary>
    public static float NextFloat(this Random random)
    {
        return (float)random.NextDouble();
    }

    /// <summary>A float between min (included) and max (excluded).</summary>
    public static float NextFloat(this Random random, float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }
}
