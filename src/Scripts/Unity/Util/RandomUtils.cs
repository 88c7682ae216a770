using UnityEngine;

public static class RandomUtils
{
    /// <summary>A random generator from the seed, and the seed used. A negative seed picks a random one.</summary>
    public static (System.Random, int) GetRandom(int seed)
    {
        if (seed < 0)
        {
            seed = new System.Random().Next();
        }
        return (new System.Random(seed), seed);
    }

    /// <summary>A random point of the ring between the two radiuses, spread evenly on its surface.</summary>
    public static Vector2 InRadius(float minRadius, float maxRadius)
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        float radius = Mathf.Sqrt(Random.Range(minRadius * minRadius, maxRadius * maxRadius));
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
    }
}
