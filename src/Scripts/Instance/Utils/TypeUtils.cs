/*
 * Finds a type by full name across the loaded assemblies, trying them in reverse list order so the
 * last ones in the list win ties. Returns null if none match.
 */
using System;
using System.Reflection;

public static class TypeUtils
{
    public static Type GetByName(string name)
    {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        Array.Reverse<Assembly>(assemblies);
        foreach (Assembly assembly in assemblies)
        {
            Type type = assembly.GetType(name);
            if (type != null)
                return type;
        }
        return null;
    }
}
