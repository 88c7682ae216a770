/*
 * Turns an int into enum T by number; a number outside the enum's members passes through without a
 * check.
 */
using System;

public static class IntExtension
{
    public static T ToTypedEnum<T>(this int value) where T : Enum
    {
        return (T)Enum.ToObject(typeof(T), value);
    }
}
