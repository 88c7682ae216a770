/*
 * Reads and writes a material's main and emission colors. A null color leaves the main color
 * unchanged and switches emission off.
 */
using UnityEngine;

public static class MaterialExtension
{
    private const string ColorProperty = "_Color";
    private const string EmissionColorProperty = "_EmissionColor";
    /// <summary>
    /// Emission is switched on and off through this shader keyword; the color property alone
    /// doesn't decide it.
    /// </summary>
    private const string EmissionKeyword = "_EMISSION";

    /// <summary>Sets the main color. Null leaves it unchanged.</summary>
    public static void SetColor(this Material material, Color? color)
    {
        if (color.HasValue)
        {
            material.color = color.Value;
        }
    }

    public static Color? GetColorIfExists(this Material material)
    {
        // material.color reads _Color, so the check avoids reading it on a shader that lacks that
        // property and gives null there.
        return material.HasProperty(ColorProperty) ? material.color : (Color?)null;
    }

    /// <summary>Enables the emission with the color, or disables the emission if null.</summary>
    public static void SetEmissionColor(this Material material, Color? color = null)
    {
        if (color.HasValue)
        {
            material.EnableKeyword(EmissionKeyword);
            material.SetColor(EmissionColorProperty, color.Value);
        }
        else
        {
            // The stored _EmissionColor is kept when emission is disabled, so GetEmissionColor
            // still returns it afterwards.
            material.DisableKeyword(EmissionKeyword);
        }
    }

    public static Color GetEmissionColor(this Material material)
    {
        // Ignores the keyword: the color comes back even while emission is off, whereas
        // GetEmissionColorIfEnabled checks it.
        return material.GetColor(EmissionColorProperty);
    }

    public static Color? GetEmissionColorIfEnabled(this Material material)
    {
        // With the keyword off this is null, whatever color _EmissionColor holds.
        return material.IsKeywordEnabled(EmissionKeyword) ? material.GetColor(EmissionColorProperty) : (Color?)null;
    }
}
