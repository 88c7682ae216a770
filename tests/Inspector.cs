// Sets and reads the serialized fields of the game's components and assets, as the Unity inspector does.
using System;
using System.Reflection;

public static class Inspector
{
    /// <summary>
    /// Finds the field by name on the runtime type or its bases, writes it, and returns the target
    /// so calls chain; a value of the wrong type makes SetValue throw.
    /// </summary>
    public static T Set<T>(this T target, string fieldName, object value)
    {
        Field(target.GetType(), fieldName).SetValue(target, value);
        return target;
    }

    public static TValue Get<TValue>(this object target, string fieldName) => (TValue)Field(target.GetType(), fieldName).GetValue(target);

    // Calls a method that Unity or the game's UI would call (a message, an inspector-wired event).
    public static object Call(this object target, string methodName, params object[] args)
    {
        // The first method with this name and argument count wins, the runtime type before its
        // bases; overloads with equal counts are not told apart by type.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name == methodName && method.GetParameters().Length == args.Length)
                {
                    try
                    {
                        return method.Invoke(method.IsStatic ? null : target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        // Rethrows the called method's own exception with its stack instead of the
                        // reflection wrapper.
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }
        throw new MissingMethodException(target.GetType().Name, methodName);
    }

    private static FieldInfo Field(Type type, string fieldName)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            // DeclaredOnly at each level, since a base type's private fields are not returned
            // through a derived type; a derived field hides a base one of the same name.
            FieldInfo field = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(type.Name, fieldName);
    }
}
