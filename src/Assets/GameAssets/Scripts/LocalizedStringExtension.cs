/*
 * Helpers on LocalizedString: a lazily created shared reference to the "EMPTY" entry of "Default",
 * an emptiness test that recognises that entry, parameter setters that turn plain values into
 * Smart Format persistent variables, and a clone. AddOrSetParameter updates a matching existing
 * variable in place. Otherwise it falls back to AddOrReplaceParameter, which stores a new variable
 * under the key.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;
using System.Collections.Generic;

public static class LocalizedStringExtension
{
    private static LocalizedString _empty;

    /// <summary>
    /// Every caller gets the same instance, so parameters added to it are seen by every user of the
    /// empty string.
    /// </summary>
    public static LocalizedString GetEmpty()
    {
        if (_empty == null)
            _empty = new LocalizedString("Default", "EMPTY");

        return _empty;
    }

    public static bool IsEmpty(this LocalizedString localizedString)
    {
        // Counts as empty if the reference is null, has no table or entry reference, is the shared
        // instance, or names the same table collection and key. Example: a separately built
        // ("Default", "EMPTY") is not the shared object but passes the last test.
        return
            localizedString == null ||
            localizedString.IsEmpty ||
            localizedString == GetEmpty() ||
            (localizedString.TableReference.TableCollectionName == GetEmpty().TableReference.TableCollectionName
            && localizedString.TableEntryReference.Key == GetEmpty().TableEntryReference.Key);
    }

    public static void AddOrReplaceParameter(this LocalizedString localizedString, string key, object value)
    {
        IVariable variable;

        // The order of checks decides the variable type. Null becomes a blank string, and a nested
        // LocalizedString is stored as a variable itself. Anything unlisted falls to ToString: a
        // double 1.5 is not a float, so it becomes StringVariable "1.5".
        if (value == null)
            variable = new StringVariable { Value = "" };
        else if (value is string stringValue)
            variable = new StringVariable { Value = stringValue };
        else if (value is int intValue)
            variable = new IntVariable { Value = intValue };
        else if (value is float floatValue)
            variable = new FloatVariable { Value = floatValue };
        else if (value is LocalizedString locStr)
            variable = locStr;
        else if (value is UnityEngine.Object unityObjectValue)
            variable = new ObjectVariable { Value = unityObjectValue };
        else
            variable = new StringVariable { Value = value.ToString() };

        // The indexer overwrites whatever variable was stored under this key.
        localizedString[key] = variable;
    }

    public static void AddOrSetParameter(this LocalizedString localizedString, string key, object value)
    {
        bool success = true;
        // In-place updates keep the same variable object, so anything holding it sees the new
        // value. On a type mismatch the variable is replaced: an existing IntVariable plus the
        // value "5" becomes a StringVariable. A null value always goes to the replace path.
        if (localizedString.TryGetValue(key, out IVariable variable))
        {
            if (value is string stringValue && variable is StringVariable stringVariable)
                stringVariable.Value = stringValue;
            else if (value is int intValue && variable is IntVariable intVariable)
                intVariable.Value = intValue;
            else if (value is float floatValue && variable is FloatVariable floatVariable)
                floatVariable.Value = floatValue;
            else if (value is UnityEngine.Object unityObjectValue && variable is ObjectVariable unityObjVariable)
                unityObjVariable.Value = unityObjectValue;
            else
                success = false;
        }
        else
            success = false;

        if (!success)
            AddOrReplaceParameter(localizedString, key, value);
    }

    public static void AddOrSetParameters(this LocalizedString localizedString, Dictionary<string, object> values)
    {
        // The dictionary must not be null; SetEntry checks for this before calling.
        foreach (var pair in values)
            localizedString.AddOrSetParameter(pair.Key, pair.Value);
    }

    public static LocalizedString Clone(this LocalizedString localizedString)
    {
        // Clone copies the table and entry references. Its variables are the same objects as the
        // source's, so changing a variable's value shows up in both.
        LocalizedString clone = new LocalizedString(localizedString.TableReference, localizedString.TableEntryReference);
        foreach (var arg in localizedString)
            clone[arg.Key] = arg.Value;
        return clone;
    }
}
