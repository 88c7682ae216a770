/*
 * Asset describing a color set through four materials and four colors, created from the editor's
 * asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ColorInfo", menuName = "ScriptableObjects/ColorInfo")]
public class ColorInfoData : ScriptableObject
{
    public Material NormalMaterial;
    public Material LightenMaterial;
    public Material PowerFullLightenMaterial;
    public Material TransparentMaterial;

    public Color MainColor = Color.white;
    public Color UIDarkColor = Color.white;
    /// <summary>
    /// These are HDR pickers, so emissive values may exceed 1; PowerFullEmitiveColor has no
    /// initializer and starts out fully transparent black.
    /// </summary>
    [ColorUsage(true, true)]
    public Color EmitiveColor = Color.white;
    [ColorUsage(true, true)]
    public Color PowerFullEmitiveColor;
}
