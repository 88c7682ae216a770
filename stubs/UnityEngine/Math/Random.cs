// Stand-in for UnityEngine.Random (Unity engine).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// A seed repeats its sequence here, but not the numbers Unity gives for that seed, since
        /// these come from System.Random.
        /// </summary>
        private static System.Random s_Random = new System.Random();

        // Same seed, same sequence.
        public static void InitState(int seed) => s_Random = new System.Random(seed);

        // A float in [0, 1], both ends included.
        public static float value => s_Random.Next(0, 0x1000001) / (float)0x1000000;

        // Float range: max included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded; if max < min the result is in (max, min]; min == max gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(s_Random.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(s_Random.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Random.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Random.NextDouble() * 2.0 - 1.0;
                double angle = s_Random.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(s_Random.NextDouble(), 1.0 / 3.0);
    }
}
