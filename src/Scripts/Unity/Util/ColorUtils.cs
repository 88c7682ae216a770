using UnityEngine;

public static class ColorUtils
{
    public static Color CloneWithAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>Moves the color toward black by the ratio (0: unchanged, 1: black). Keeps the alpha.</summary>
    public static Color Darken(this Color color, float ratio)
    {
        return Color.Lerp(color, Color.black, ratio).CloneWithAlpha(color.a);
    }

    /// <summary>Moves the color toward white by the ratio (0: unchanged, 1: white). Keeps the alpha.</summary>
    public static Color Lighten(this Color color, float ratio)
    {
        return Color.Lerp(color, Color.white, ratio).CloneWithAlpha(color.a);
    }

    /// <summary>Multiplies the red, green and blue. Keeps the alpha.</summary>
    public static Color Multiply(this Color color, float value)
    {
        return new Color(color.r * value, color.g * value, color.b * value, color.a);
    }

    public static Color Multiply(this Color color, Color other)
    {
        return color * other;
    }

    public static bool EqualsWithPrecision(Color a, Color b, bool compareAlpha, float precision)
    {
        return Mathf.Abs(a.r - b.r) <= precision
            && Mathf.Abs(a.g - b.g) <= precision
            && Mathf.Abs(a.b - b.b) <= precision
            && (!compareAlpha || Mathf.Abs(a.a - b.a) <= precision);
    }

    #region Rich text

    /// <summary>The opening rich text tag of the color: &lt;color=#RRGGBBAA&gt;.</summary>
    public static string GetColorBalise(Color color)
    {
        return $"<color={color.GetColorBaliseValue()}>";
    }

    /// <summary>The value of the rich text color tag: #RRGGBBAA.</summary>
    public static string GetColorBaliseValue(this Color color)
    {
        return $"#{ToHexByte(color.r)}{ToHexByte(color.g)}{ToHexByte(color.b)}{ToHexByte(color.a)}";
    }

    public static string GetThisTextInColor(string text, Color color)
    {
        return $"{GetColorBalise(color)}{text}</color>";
    }

    private static string ToHexByte(float value)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
    }

    #endregion
}
