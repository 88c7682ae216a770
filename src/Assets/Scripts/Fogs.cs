/*
 * Colors a pair of fog particle systems from FogColorData. The underground fog gets a black base
 * with the data's emission color; the ground fog gets the data's ground color with null passed to
 * SetEmissionColor. Reading ParticleSystemRenderer.material creates per-renderer instances, and
 * OnDestroy destroys them.
 */
using System;
using UnityEngine;

[Serializable]
public class FogColorData
{
    /// <summary>
    /// The inspector hides alpha here; the emission color is HDR, so it can go above 1.
    /// </summary>
    [ColorUsage(false)] public Color GroundColor = Color.white;
    [ColorUsage(false, true)] public Color UndergroundEmissionColor = Color.white;
}

public class Fogs : MonoBehaviour
{
    [SerializeField] private ParticleSystem _undergroundFog;
    [SerializeField] private ParticleSystem _groundFog;
    [SerializeField] private FogColorData _fogColorData;

    private void Awake()
    {
        this.SetColorData(_fogColorData);
    }

    private void OnDestroy()
    {
        if (_undergroundFog)
        {
            Destroy(_undergroundFog.GetComponent<ParticleSystemRenderer>().material);
        }

        if (_groundFog)
        {
            Destroy(_groundFog.GetComponent<ParticleSystemRenderer>().material);
        }
    }

    public void SetColorData(FogColorData fogColorData)
    {
        _fogColorData = fogColorData;
        _undergroundFog.GetComponent<ParticleSystemRenderer>().material.color = Color.black;
        _undergroundFog.GetComponent<ParticleSystemRenderer>().material.SetEmissionColor(fogColorData.UndergroundEmissionColor);
        
        _groundFog.GetComponent<ParticleSystemRenderer>().material.color = fogColorData.GroundColor;
        _groundFog.GetComponent<ParticleSystemRenderer>().material.SetEmissionColor(null);
    }
}
