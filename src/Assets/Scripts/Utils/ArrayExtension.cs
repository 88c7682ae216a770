/*
 * Bounds-aware array helpers: reading an index with a default fallback, checking whether an index
 * is valid, and a linear search that can walk forward or backward.
 */
using System;

public static class ArrayExtension
{
    public static T GetOrDefault<T>(this T[] array, int index)
    {
        if (index < 0 || index >= array.Length)
            return default(T);
        return array[index];
    }

    public static T Find<T>(this T[] array, Func<T, bool> predicate, int startIndex = 0, int? endIndex = null)
    {
        // Walks from startIndex toward endIndex (exclusive), stepping by the sign of the gap, and
        // also stops on leaving the array. Example: start 5 and end 1 visit 5, 4, 3 and 2; equal
        // start and end visit nothing. Returns default when nothing matches.
        for (int i = endIndex ?? array.Length, index = startIndex, direction = Math.Sign(i - startIndex); index != i && 0 <= index && index < array.Length; index += direction)
        {
            var item = array[index];
            if (predicate(item))
                return item;
        }
        return default;
    }
    
    public static bool IndexIsInArray<T>(this T[] array, int index)
    {
        return index >= 0 && index < array.Length;
    }
}
