/*
 * Two shared UI colors; the static fields are assignable, not readonly.
 */
using UnityEngine;

public class ColorPalette
{
    public static Color OK = new Color(0.11764706f, 0.7372549f, 0.4509804f);
    public static Color NotOK = new Color(0.9098039f, 0.23137255f, 0.23137255f);
}
