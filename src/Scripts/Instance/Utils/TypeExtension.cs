/*
 * Generic wrappers over reflection attribute lookup that cast the result to T. The single-result
 * version returns null when the attribute is absent and throws if several match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class TypeExtension
{
    public static T GetCustomAttribute<T>(this Type type) where T:Attribute
    {
        return (T)type.GetCustomAttribute(typeof(T));
    }
    public static IEnumerable<T> GetCustomAttributes<T>(this Type type) where T : Attribute
    {
        return type.GetCustomAttributes(typeof(T)).Cast<T>();
    }
}
