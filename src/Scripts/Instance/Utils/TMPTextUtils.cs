/*
 * Builds TextMeshPro rich-text tags and edits text gradients. Sprite tags look up the sprite's
 * index in the text's sprite-asset glyph table. Size tags format numbers with the invariant
 * culture so that decimals use a dot. The gradient setters copy colorGradient, change the top or
 * bottom pair of corners and assign it back.
 */
using System.Globalization;
using TMPro;
using UnityEngine;

public static class TMPTextUtils
{
    public static int GetSpriteIndexOnAtlas(TMP_Text text,Sprite sprite)
    {
        return text.spriteAsset.spriteGlyphTable.IndexOf(s=>s.sprite==sprite);
    }
    public static string GetBaliseForSprite(this TMP_Text text,Sprite sprite,bool tint=false)
    {
        string tintValue = tint ?"1":"0";
        int index=GetSpriteIndexOnAtlas(text,sprite);

        // A sprite that is not in the atlas yields an empty string, so callers can concatenate the
        // result without checking.
        if (index < 0) return "";
        return $"<sprite index={index} tint={tintValue}>";
    }
    public static void SetVerticalGradientColors(this TMP_Text text,Color top,Color bottom)
    {
        // VertexGradient is a struct, so the edited copy must be assigned back for the change to
        // take effect.
        VertexGradient gradient = text.colorGradient;
        gradient.topLeft= gradient.topRight = top;
        gradient.bottomLeft = gradient.bottomRight = bottom;
        text.colorGradient = gradient;
    }
    public static void SetGradientBottomColor(this TMP_Text text,Color bottom)
    {
        VertexGradient gradient = text.colorGradient;
        gradient.bottomLeft = gradient.bottomRight = bottom;
        text.colorGradient = gradient;
    }
    public static void SetGradientTopColor(this TMP_Text text,Color top)
    {
        VertexGradient gradient = text.colorGradient;
        gradient.topLeft= gradient.topRight = top;
        text.colorGradient = gradient;
    }
    public static string EncapsuleForSizeeForSize(string text,float size)
    {
        return GetBalizeForSize(size)+text+"</size>";
    }
    public static string GetBalizeForSize(float size)
    {
        string s = size.ToString(CultureInfo.InvariantCulture);
        return $"<size={s}>";
    }

    public static string GetSmallNumberAfterCommaString(this float number,float smallFontSize,string formatString="0.#")
    {
        int floor = Mathf.FloorToInt(number);
        float afterComma = number - floor;

        // Fractions within 0.1 of a whole number are dropped: 2.95 becomes "3" and 2.05 becomes
        // "2".
        if (afterComma > .9f)
        {
            floor = Mathf.CeilToInt(number);
            afterComma = 0f;
        }
        else if (afterComma < .1f)
        {
            afterComma = 0f;
        }
        string s;
        s = $"{Mathf.FloorToInt(floor)}";
        if (afterComma>0)
        {
            // For 2.5 the fraction 0.5 formats as "0.5"; stripping the leading "0." leaves "5",
            // giving "2<size=X>.5</size>".
            string afterString = afterComma.ToString(formatString);
            if (afterString.Length > 2)
            {
                afterString= afterString.Substring(2, afterString.Length - 2);
            }
            else
            {
                Debug.LogError($"???: {afterString}");
            }
            s += $"<size={smallFontSize.ToString(CultureInfo.InvariantCulture)}>.{afterString}</size>";
        }
        return s;
    }
}
