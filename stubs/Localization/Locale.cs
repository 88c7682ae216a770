// Stand-in for UnityEngine.Localization.Locale and LocaleIdentifier (Unity Localization): a language by its code.
using System;
using System.Globalization;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>
    {
        [SerializeField] private string m_Code;

        public LocaleIdentifier(string code)
        {
            m_Code = code;
        }

        public string Code => m_Code;

        public CultureInfo CultureInfo
        {
            get
            {
                try
                {
                    // GetCultureInfo throws ArgumentNullException for a null code, which escapes
                    // here; the real LocaleIdentifier returns null for a code with no culture,
                    // null included.
                    return CultureInfo.GetCultureInfo(m_Code);
                }
                catch (CultureNotFoundException)
                {
                    return null;
                }
            }
        }

        public bool Equals(LocaleIdentifier other) => m_Code == other.m_Code;

        public override bool Equals(object obj) => obj is LocaleIdentifier other && Equals(other);

        public override int GetHashCode() => m_Code?.GetHashCode() ?? 0;

        public override string ToString() => m_Code;
    }

    public class Locale : ScriptableObject
    {
        [SerializeField] private LocaleIdentifier m_Identifier;
        [SerializeField] private string m_LocaleName;

        public LocaleIdentifier Identifier
        {
            get => m_Identifier;
            set => m_Identifier = value;
        }

        public string LocaleName
        {
            get => m_LocaleName;
            set => m_LocaleName = value;
        }

        public static Locale CreateLocale(string code) => CreateLocale(new LocaleIdentifier(code));

        // Named as Unity names a new locale asset: "English (en)".
        public static Locale CreateLocale(LocaleIdentifier identifier)
        {
            Locale locale = CreateInstance<Locale>();
            locale.m_Identifier = identifier;
            CultureInfo culture = identifier.CultureInfo;
            string language = culture != null && !string.IsNullOrEmpty(culture.EnglishName) && culture.Name == identifier.Code ? culture.EnglishName : identifier.Code;
            locale.m_LocaleName = $"{language} ({identifier.Code})";
            locale.name = locale.m_LocaleName;
            return locale;
        }

        public override string ToString() => m_LocaleName;
    }
}
