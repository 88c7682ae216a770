/*
 * Extension methods that drive TextMeshPro labels through their LocalizeStringEvent component:
 * setting the table, entry and arguments, swapping in a LocalizedString, and reading it back. A
 * label without that component counts as having no localized string. SetLocalizedString falls back
 * to the shared "EMPTY" entry from LocalizedStringExtension, or to blank text.
 */
using Steamworks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

public static class LocalizedStringEventExtension
{
    public static void SetEntry(this LocalizeStringEvent localizeStringEvent, string tableRef, string entryName, Dictionary<string, object> arguments, bool clear = false)
    {
        // Clear removes the variables already on the reference, so only the new arguments remain.
        if (clear)
            localizeStringEvent.StringReference.Clear();

        if (arguments != null)
            localizeStringEvent.StringReference.AddOrSetParameters(arguments);

        localizeStringEvent.SetTable(tableRef);
        localizeStringEvent.SetEntry(entryName);
    }

    public static void SetLocalizedString(this TMP_Text text, LocalizedString localizedString)
    {
        LocalizeStringEvent localizeStringEvent = text.GetLocalizedStringEvent();

        // A missing component is only an error when there is real text to show. Clearing a label
        // with no component still works below.
        if (!localizeStringEvent && localizedString != null)
        {
            Debug.LogError("No LocalizeStringEvent in " + text.gameObject.GetFullPath()); 
            return;
        }

        // Empty input gives the component the shared "EMPTY" reference; a label without the
        // component has its text blanked directly.
        if (localizedString == null || localizedString.IsEmpty)
        {
            if (localizeStringEvent)
                localizeStringEvent.StringReference = LocalizedStringExtension.GetEmpty();
            else
                text.text = "";
        }
        else
            localizeStringEvent.StringReference = localizedString;
    }

    public static LocalizeStringEvent GetLocalizedStringEvent(this TMP_Text text)
    {
        return text.GetComponent<LocalizeStringEvent>();
    }

    public static LocalizedString GetLocalizedString(this TMP_Text text)
    {
        LocalizeStringEvent localizeStringEvent = text.GetLocalizedStringEvent();

        if (!localizeStringEvent)
            return null;

        return localizeStringEvent.StringReference;
    }

    public static bool IsEmptyLocalizedString(this TMP_Text text)
    {
        LocalizedString localizedString = text.GetLocalizedString();

        if (localizedString == null)
            return true;

        // Calls the extension IsEmpty(), which also treats the shared "EMPTY" entry as empty,
        // unlike the IsEmpty property.
        return localizedString.IsEmpty();
    }
}
