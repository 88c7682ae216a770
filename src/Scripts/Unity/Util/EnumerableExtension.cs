/*
 * Extension methods over sequences: random picks and shuffles, key-based Distinct, lazy appends,
 * index lookups, min and max by key, filtered removal and weighted choice. The pick, index and
 * shuffle helpers use a supplied System.Random or fall back to UnityEngine.Random. The weighted
 * pick instead creates a new System.Random when none is given. Several methods copy the source
 * with ToList or ToArray, so a lazy source is read at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class EnumerableExtension
{
    #region Random

    public static T TakeOneRandom<T>(this IEnumerable<T> enumerable)
    {
        var list = enumerable.ToList();
        // An empty sequence returns default instead of throwing. The int overload of Random.Range
        // excludes its upper bound, so the index stays within 0..Count-1.
        if (list.Count == 0)
            return default;
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T TakeOneRandom<T>(this IEnumerable<T> enumerable, System.Random random)
    {
        if (random == null)
            return enumerable.TakeOneRandom();
        var list = enumerable.ToList();
        if (list.Count == 0)
            return default;
        var index = random.Next(list.Count);
        return list[index];
    }

    public static T TakeOneRandomThenRemoveIt<T>(this List<T> list, System.Random random = null)
    {
        // An empty list gets index 0 from either generator, so the indexer throws.
        var index = list.GetRandomIndex(random);
        var value = list[index];
        list.RemoveAt(index);
        return value;
    }

    /// <summary>
    /// Treats two elements as equal when their lookup keys are equal. The lookup must not return
    /// null, because Equals and GetHashCode are called on the key.
    /// </summary>
    private class ClassEqualityComparer<T, TKey> : IEqualityComparer<T> where TKey : class
    {
        private Func<T, TKey> lookup;

        public ClassEqualityComparer(Func<T, TKey> lookup)
        {
            this.lookup = lookup;
        }

        public bool Equals(T x, T y)
        {
            return lookup(x).Equals(lookup(y));
        }

        public int GetHashCode(T obj)
        {
            return lookup(obj).GetHashCode();
        }
    }

    /// <summary>
    /// Lazy Fisher–Yates shuffle. Step i draws j from i to Count-1, yields buffer[j], then moves
    /// buffer[i] into slot j, so the items not yet yielded stay in slots i+1 onward. For example,
    /// with [a,b,c], drawing j=2 yields c and leaves [a,b,a], so step 1 draws between b and a.
    /// </summary>
    private static IEnumerable<T> InternalShuffle<T>(this IEnumerable<T> enumerable, System.Random random = null)
    {
        var buffer = enumerable.ToList();
        for (int i = 0; i < buffer.Count; i++)
        {
            int j;
            if (random != null)
                j = random.Next(i, buffer.Count);
            else
                j = UnityEngine.Random.Range(i, buffer.Count);
            yield return buffer[j];
            buffer[j] = buffer[i];
        }
    }

    public static T[] Shuffle<T>(this IEnumerable<T> enumerable, System.Random random = null)
    {
        // ToArray runs the iterator to the end, so every random draw happens during this call.
        return enumerable.InternalShuffle(random).ToArray();
    }

    #endregion
    #region Index

    public static int GetRandomIndex<T>(this IEnumerable<T> enumerable)
    {
        // Count() enumerates the sequence. An empty one still gets index 0, which is not a valid
        // position.
        return UnityEngine.Random.Range(0, enumerable.Count());
    }

    public static int GetRandomIndex<T>(this IEnumerable<T> enumerable, System.Random random)
    {
        if (random == null)
            return enumerable.GetRandomIndex();
        return random.Next(enumerable.Count());
    }

    #endregion
    #region Equals

    public static bool AreAllEquals<T>(this IEnumerable<T> enumerable)
    {
        // Uses default equality. An empty sequence gives false and a single element gives true.
        return enumerable.Distinct().Count() == 1;
    }

    #endregion
    #region Distincts

    public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> list, Func<T, TKey> lookup) where TKey : class
    {
        return list.Distinct(new ClassEqualityComparer<T, TKey>(lookup));
    }

    #endregion
    #region Add

    public static IEnumerable<T> Yield<T>(this T obj)
    {
        yield return obj;
    }

    public static IEnumerable<T> AddYield<T>(this IEnumerable<T> enums, T obj)
    {
        foreach (var enu in enums)
            yield return enu;
        yield return obj;
    }

    /// <summary>
    /// Lazy: obj is appended only after the whole source has been yielded, and only if no element
    /// equals it. The check runs again on each enumeration of the result.
    /// </summary>
    public static IEnumerable<T> AddYieldIfNotAlreadyIn<T>(this IEnumerable<T> enums, T obj)
    {
        var isIn = false;
        foreach (var enu in enums)
        {
            if (enu.Equals(obj))
                isIn = true;
            yield return enu;
        }
        if (!isIn)
            yield return obj;
    }

    #endregion
    #region Conversion

    public static int IndexOf<T>(this IEnumerable<T> enumerable, T t)
    {
        // Returns -1 when no element equals t.
        return Array.IndexOf(enumerable.ToArray(), t);
    }

    public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
    {
        var array = enumerable.ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            var t = array[i];
            if (predicate(t))
                return i;
        }
        return -1;
    }

    public static string ToStringWithSeparator<T>(this IEnumerable<T> enumerable, char separator)
    {
        return string.Join(separator, enumerable);
    }

    public static IEnumerable<T> CloneCollection<T>(this IEnumerable<T> enumerable)
    {
        // Shallow copy: the list is new, but its elements are the same references.
        return new List<T>(enumerable);
    }

    public static T At<T>(this IEnumerable<T> enumerable, int index)
    {
        // Arrays and lists are indexed directly and throw their own out-of-range exceptions. Other
        // sequences are walked, and a negative or too-large index throws IndexOutOfRangeException
        // after a full walk.
        if (enumerable is T[] array)
            return array[index];
        if (enumerable is List<T> list)
            return list[index];
        var i = 0;
        foreach (var item in enumerable)
        {
            if (i == index)
                return item;
            i++;
        }
        throw new IndexOutOfRangeException();
    }

    #endregion
    #region Min/Max extensions (already on unity 2020)

    /// <summary>
    /// Single pass that keeps the smallest key when inferiorSign is true and the largest otherwise.
    /// Comparisons are strict, so ties keep the earliest element. A null comparer falls back to the
    /// default comparer for TKey, and an empty sequence throws InvalidOperationException.
    /// </summary>
    private static TSource CompareBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer, bool inferiorSign)
    {
        if (source == null)
            throw new ArgumentNullException("source");
        if (selector == null)
            throw new ArgumentNullException("selector");
        if (comparer == null)
            comparer = Comparer<TKey>.Default;

        using (var sourceIterator = source.GetEnumerator())
        {
            if (!sourceIterator.MoveNext())
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }

            var min = sourceIterator.Current;
            var minKey = selector(min);

            while (sourceIterator.MoveNext())
            {
                var candidate = sourceIterator.Current;
                var candidateProjected = selector(candidate);
                var currentComparer = comparer.Compare(candidateProjected, minKey);
                if (inferiorSign ? currentComparer < 0 : currentComparer > 0)
                {
                    min = candidate;
                    minKey = candidateProjected;
                }
            }
            return min;
        }
    }

    public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
    {
        return MinBy(source, selector, null);
    }

    public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
    {
        return CompareBy(source, selector, comparer, true);
    }

    public static TSource MinByOrDefault<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
    {
        // Any() and MinBy each enumerate the source, so it is read twice. Empty input returns
        // default instead of throwing.
        if (!source.Any())
            return default(TSource);
        return MinBy(source, selector);
    }

    public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
    {
        return MaxBy(source, selector, null);
    }

    public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
    {
        return CompareBy(source, selector, comparer, false);
    }

    public static TSource MaxByOrDefault<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
    {
        if (!source.Any())
            return default(TSource);
        return MaxBy(source, selector);
    }

    #endregion
    #region Where and remove

    public static List<T> WhereAndRemove<T>(this List<T> source, Func<T, bool> predicate)
    {
        // Matches are copied first so the source is not changed while Where is reading it. Each
        // Remove deletes the first equal occurrence, and the removed items come back in source
        // order.
        var list = source.Where(predicate).ToList(); ;
        foreach (var item in list)
        {
            source.Remove(item);
        }
        return list;
    }

    #endregion

    /// <summary>
    /// Return a random element in the list according to the weight of each element.
    /// </summary>
    public static T RandomElementByWeight<T>(this IEnumerable<T> sequence, Func<T, float> weightSelector, System.Random random = null)
    {
        // The sequence is enumerated twice and weightSelector runs twice per item. An empty
        // sequence gives a total of 0, and the method then returns default.
        var weights = sequence.Sum(weightSelector);
        // Without a supplied generator, each call creates a new System.Random.
        if (random == null)
            random = new System.Random();
        
        var pickedWeight = (float)random.NextDouble() * weights; // [0, weights[
        var weightSelected = 0f;

        foreach (var weightedItem in sequence.Select(weightedItem => new {Value = weightedItem, Weight = weightSelector(weightedItem)}))
        {
            weightSelected += weightedItem.Weight;
            // Returns the first item whose running total reaches the pick. For example, weights 1
            // and 3 give a total of 4, and a pick of 2.5 passes 1 and stops at the second item at
            // 4.
            if (weightSelected >= pickedWeight)
                return weightedItem.Value;
        }
        return default;
    }

}
