// Stand-in for UnityEngine.Localization.SmartFormat.SmartFormatter (Unity Localization): fills {placeholders} from arguments and local variables, through the formatter extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.SmartFormat
{
    public class SmartFormatter
    {
        private static readonly Regex s_FormatterPart = new Regex(@"^(?<name>[^(:]*)(\((?<options>[^)]*)\))?(:(?<format>.*))?$", RegexOptions.Singleline);

        public List<IFormatter> FormatterExtensions { get; } = new List<IFormatter>();

        // The project's settings list the game's formatters: here they are every formatter class of the loaded assemblies.
        internal static SmartFormatter CreateWithProjectFormatters()
        {
            SmartFormatter formatter = new SmartFormatter();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (typeof(FormatterBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        formatter.FormatterExtensions.Add((IFormatter)Activator.CreateInstance(type));
                    }
                }
            }
            return formatter;
        }

        // Placeholders that select nothing are kept as they are written.
        public string Format(string format, IList<object> arguments, IVariableGroup localVariables)
        {
            if (string.IsNullOrEmpty(format))
            {
                return format ?? "";
            }
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < format.Length)
            {
                char c = format[i];
                if (c == '\\' && i + 1 < format.Length && (format[i + 1] == '{' || format[i + 1] == '}'))
                {
                    result.Append(format[i + 1]);
                    i += 2;
                    continue;
                }
                if (c != '{')
                {
                    result.Append(c);
                    i++;
                    continue;
                }
                int end = FindClosingBrace(format, i);
                if (end < 0)
                {
                    result.Append(format, i, format.Length - i);
                    break;
                }
                string placeholder = format.Substring(i + 1, end - i - 1);
                result.Append(Evaluate(placeholder, arguments, localVariables) ?? "{" + placeholder + "}");
                i = end + 1;
            }
            return result.ToString();
        }

        private static int FindClosingBrace(string format, int open)
        {
            int depth = 0;
            for (int i = open; i < format.Length; i++)
            {
                if (format[i] == '{')
                {
                    depth++;
                }
                else if (format[i] == '}' && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private string Evaluate(string placeholder, IList<object> arguments, IVariableGroup localVariables)
        {
            int colon = placeholder.IndexOf(':');
            string selector = colon < 0 ? placeholder : placeholder.Substring(0, colon);
            if (!TrySelect(selector.Trim(), arguments, localVariables, out object value))
            {
                return null;
            }
            if (colon >= 0)
            {
                Match match = s_FormatterPart.Match(placeholder.Substring(colon + 1));
                string name = match.Groups["name"].Value;
                IFormatter formatter = FormatterExtensions.FirstOrDefault(f => f.Names != null && f.Names.Contains(name));
                if (formatter != null)
                {
                    FormattingInfo info = new FormattingInfo(value, match.Groups["options"].Value);
                    if (formatter.TryEvaluateFormat(info))
                    {
                        return info.Output;
                    }
                }
                else if (value is IFormattable formattable)
                {
                    return formattable.ToString(placeholder.Substring(colon + 1), CultureInfo.CurrentCulture);
                }
            }
            return value?.ToString() ?? "";
        }

        private static bool TrySelect(string selector, IList<object> arguments, IVariableGroup localVariables, out object value)
        {
            string[] parts = selector.Split('.');
            value = null;
            bool found = false;
            if (int.TryParse(parts[0], out int index))
            {
                found = arguments != null && index >= 0 && index < arguments.Count;
                value = found ? arguments[index] : null;
            }
            else if (localVariables != null && localVariables.TryGetValue(parts[0], out IVariable variable))
            {
                found = true;
                value = variable;
            }
            else if (arguments != null)
            {
                foreach (object argument in arguments)
                {
                    if (TrySelectMember(argument, parts[0], out value))
                    {
                        found = true;
                        break;
                    }
                }
            }
            for (int i = 1; found && i < parts.Length; i++)
            {
                found = TrySelectMember(SourceValue(value), parts[i], out value);
            }
            value = SourceValue(value);
            return found;
        }

        private static object SourceValue(object value) => value is IVariable variable ? variable.GetSourceValue(null) : value;

        /// <summary>
        /// Properties, fields and methods are matched regardless of case here. SmartFormat's
        /// reflection source is case-sensitive unless its settings say otherwise.
        /// </summary>
        private static bool TrySelectMember(object source, string name, out object value)
        {
            value = null;
            switch (source)
            {
                case null:
                    return false;
                case IVariableGroup group when group.TryGetValue(name, out IVariable variable):
                    value = variable;
                    return true;
                case IDictionary dictionary when dictionary.Contains(name):
                    value = dictionary[name];
                    return true;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
            PropertyInfo property = source.GetType().GetProperty(name, flags);
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                value = property.GetValue(source);
                return true;
            }
            FieldInfo field = source.GetType().GetField(name, flags);
            if (field != null)
            {
                value = field.GetValue(source);
                return true;
            }
            MethodInfo method = source.GetType().GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null && method.ReturnType != typeof(void))
            {
                value = method.Invoke(source, null);
                return true;
            }
            return false;
        }

        private sealed class FormattingInfo : IFormattingInfo
        {
            private readonly StringBuilder _output = new StringBuilder();

            public FormattingInfo(object currentValue, string formatterOptions)
            {
                CurrentValue = currentValue;
                FormatterOptions = formatterOptions;
            }

            public object CurrentValue { get; }

            public string FormatterOptions { get; }

            public string Output => _output.ToString();

            public void Write(string text) => _output.Append(text);
        }
    }
}
