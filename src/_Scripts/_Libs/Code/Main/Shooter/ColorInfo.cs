/*
 * Component that exposes the materials and colors of its assigned ColorInfoData asset. Every
 * property reads through Data, so Data must be set before any of them is used.
 */
using UnityEngine;

public class ColorInfo : MonoBehaviour
{
    public ColorInfoData Data;
    public Material LightenMaterial => Data.LightenMaterial;
    public Material PowerFullLightenMaterial => Data.PowerFullLightenMaterial;
    public Material TransparentMaterial => Data.TransparentMaterial;
    public Material NormalMaterial => Data.NormalMaterial;

    public Color MainColor => Data.MainColor;
    public Color UIDarkColor => Data.UIDarkColor;
    public Color EmitiveColor => Data.EmitiveColor;
    public Color PowerFullEmitiveColor => Data.PowerFullEmitiveColor;
}
