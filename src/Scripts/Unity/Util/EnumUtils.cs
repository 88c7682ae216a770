/*
 * Generic helpers over enum types: listing values, random picks, parsing, and integer round trips
 * for offsetting, clamping, wrapping and comparing values. The conversions unbox through object,
 * so they need an enum whose underlying type is int; any other underlying type throws
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class EnumUtils
{
    #region Random

    public static IEnumerable<T> GetValues<T>() where T : Enum
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    public static T TakeRandom<T>() where T : Enum
    {
        return GetValues<T>().TakeOneRandom();
    }

    public static T TakeRandomExcept<T>(T except) where T : Enum
    {
        // When the excluded value is the only one, the filter is empty and TakeOneRandom returns
        // default(T), the value numbered 0.
        return GetValues<T>().Where(t => !except.Equals(t)).TakeOneRandom();
    }

    #endregion
    #region Parse

    public static T Parse<T>(string value, bool ignoreCase = false) where T : Enum
    {
        return (T)Enum.Parse(typeof(T), value, ignoreCase);
    }

    public static Dictionary<int, string> GetIntValueMap<T>() where T : Enum
    {
        var dic = new Dictionary<int, string>();
        foreach (T value in GetValues<T>())
        {
            // If several names share one number, the name enumerated last overwrites the earlier
            // ones in the map.
            int intValue = (int)Convert.ChangeType(value, value.GetTypeCode());
            dic[intValue] = value.ToString();
        }
        return dic;
    }

    public static IEnumerable<string> GetValueAsString<T>() where T : Enum
    {
        return GetValues<T>().Select(t => t.ToString());
    }

    /// <summary>
    /// A call with only a string binds to this overload rather than the one with the optional flag.
    /// Both throw ArgumentException for an unknown name.
    /// </summary>
    public static T Parse<T>(string str) where T : Enum
    {
        return (T)Enum.Parse(typeof(T), str);
    }

    #endregion
    #region Conversion

    public static int GetIntValue<T>(this T enumValue) where T : Enum
    {
        return (int)(object)enumValue;
    }

    public static T GetEnumValueFromInt<T>(this int intValue) where T : Enum
    {
        return (T)(object)intValue;
    }

    public static T GetEnumValueClamp<T>(T value, int offset, T min, T max) where T : Enum
    {
        // Example: value 2, offset 5, min 0 and max 4 give temp 7, which is clamped to 4.
        int temp = GetIntValue(value) + offset;
        int mini = GetIntValue(min);
        int maxi = GetIntValue(max);
        return GetEnumValueFromInt<T>(Math.Clamp(temp, mini, maxi));
    }

    public static T GetEnumValueLoop<T>(this T value, int offset = 1) where T : Enum
    {
        return GetEnumValueLoop<T>(GetIntValue(value) + offset);
    }

    public static T GetEnumValueLoop<T>(int value) where T : Enum
    {
        // Wraps by the count of defined values and treats numbers as positions 0..n-1. With three
        // values, 2 plus offset 1 gives 3, which wraps to 0.
        return GetEnumValueFromInt<T>(MathUtils.mod(value, GetValues<T>().Count()));
    }

    #endregion
    #region Max

    public static T Max<T>(T valueA, T valueB) where T : Enum
    {
        return GetEnumValueFromInt<T>(Math.Max(GetIntValue(valueA), GetIntValue(valueB)));
    }

    #endregion
}
