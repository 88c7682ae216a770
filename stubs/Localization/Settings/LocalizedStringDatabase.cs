// Stand-in for UnityEngine.Localization.Settings.LocalizedStringDatabase (Unity Localization): no string tables ship, so an entry's string is its key, smart-formatted.
using System.Collections.Generic;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public class LocalizedStringDatabase
    {
        private SmartFormatter _smartFormatter;

        public SmartFormatter SmartFormatter
        {
            get => _smartFormatter ??= SmartFormatter.CreateWithProjectFormatters();
            set => _smartFormatter = value;
        }

        internal string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments, IVariableGroup localVariables)
        {
            // Ignores the table, which the real database searches; this formats the Key itself.
            string entry = tableEntryReference.Key ?? "";
            return SmartFormatter.Format(entry, arguments, localVariables);
        }
    }
}
