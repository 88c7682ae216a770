/*
 * Recolors a Unity UI Button's state colors and finds the TextMeshPro text under it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ButtonExtension
{
    public enum ColorKind
    {
        /// <summary>Every state but disabled: normal, highlighted, pressed and selected.</summary>
        All,
        NormalColor,
    }

    public static void SetColor(this Button button, Color color, ColorKind kind = ColorKind.All)
    {
        // ColorBlock is a struct, so this is a copy: the changes only reach the button once it is
        // assigned back below.
        ColorBlock colors = button.colors;
        switch (kind)
        {
            case ColorKind.All:
                colors.normalColor = color;
                colors.highlightedColor = color;
                colors.pressedColor = color;
                colors.selectedColor = color;
                break;
            case ColorKind.NormalColor:
                colors.normalColor = color;
                break;
            default:
                throw new NotImplementedEnumException(kind);
        }
        button.colors = colors;
    }

    public static TMP_Text GetText(this Button button)
    {
        // Gives the first active TMP_Text on the button or its children, or null if there is none.
        return button.GetComponentInChildren<TMP_Text>();
    }
}
