// Stand-in for TMPro.FontStyles (TextMeshPro): the style flags of a text.
using System;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Italic = 2,
        Underline = 4,
        UpperCase = 16
    }
}
