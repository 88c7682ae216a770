/*
 * Lazily yields value count times; zero or a negative count yields nothing.
 */
using System.Collections.Generic;

public static class EnumerableUtils
{
    public static IEnumerable<T> YieldCount<T>(this int count, T value)
    {
        for (int i = 0; i < count; i++)
            yield return value;
    }
}
