/*
 * Synergy data asset whose display string shows `Level` + 1 tinted stars in its colour; for
 * example, `Level` 2 gives three star sprites between the colour tag and `</color>`.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SynergyInfo", menuName = "ScriptableObjects/SynergyInfo")]
public class SynergyInfo : ScriptableObject
{
    [field: SerializeField]
    public int Level { get; private set; }
    [field: SerializeField]
    public Color Color { get; private set; } = Color.white;
    [field: SerializeField]
    public string InternalName { get; private set; }
    [field: SerializeField]
    public Sprite ParticleImage { get; private set; }
    [field: SerializeField]
    public Material ParticleMaterial { get; private set; }
    
    public string GetDisplayString()
    {
        string ret = ColorUtils.GetColorBalise(Color);
        for (int i = 0; i <= Level; i++)
        {
            ret += "<sprite=\"star\" index=0 tint>";
        }
        ret += "</color>";
        return ret;
    }
}
