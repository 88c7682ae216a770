using System.Collections.Generic;

public static class DictionaryExtension
{
    /// <summary>Adds the value to the list of the key, creating the list if the key has none.</summary>
    public static void Insert<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
    {
        if (!dictionary.TryGetValue(key, out List<TValue> values))
        {
            values = new List<TValue>();
            dictionary[key] = values;
        }
        values.Add(value);
    }

    /// <summary>
    /// Puts the value at the sub key of the sorted list of the key, creating the list if the key has none.
    /// If the sub key already has a value, it is replaced, or it throws if throwIfExists.
    /// </summary>
    public static void Insert<TKey, TSubKey, TValue>(this Dictionary<TKey, SortedList<TSubKey, TValue>> dictionary, TKey key, TSubKey subKey, TValue value, bool throwIfExists)
    {
        if (!dictionary.TryGetValue(key, out SortedList<TSubKey, TValue> values))
        {
            values = new SortedList<TSubKey, TValue>();
            dictionary[key] = values;
        }

        if (throwIfExists)
            values.Add(subKey, value);
        else
            values[subKey] = value;
    }
}
