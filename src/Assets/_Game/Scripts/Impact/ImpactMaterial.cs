/*
 * Builds and caches the tinted materials shown when something is hit or killed. Entries are keyed
 * by main color, and each entry derives its materials from one base material. Cleanup destroys the
 * materials that were created here and empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImpactMaterials
{
    public Color Color;
    public Material InitialMaterial;
    public Material DeathMaterial;
    public Material HitMaterial;

    /// <summary>
    /// Only the death and hit materials are new copies of baseMaterial. InitialMaterial is the
    /// caller's own instance, so Cleanup leaves it alone.
    /// </summary>
    public ImpactMaterials(Material baseMaterial, Color color, Color emitiveColor)
    {
        this.Color = color;

        InitialMaterial = baseMaterial;

        DeathMaterial = new Material(baseMaterial);
        DeathMaterial.color = color.Darken(0.33f);
        DeathMaterial.SetEmissionColor(null);

        HitMaterial = new Material(baseMaterial);
        HitMaterial.color = (Color.black);
        HitMaterial.SetEmissionColor(emitiveColor);
    }

    public void Cleanup()
    {
        GameObject.Destroy(DeathMaterial);
        GameObject.Destroy(HitMaterial);
    }
}

public class ColorToImpactMaterials
{
    private Material _baseMaterial;
    private Dictionary<int, ImpactMaterials> _materials;

    public ColorToImpactMaterials(Material baseMaterial)
    {
        _materials = new();
        _baseMaterial = baseMaterial;
    }

    /// <summary>
    /// The key is the hash of the main color only. A later call with the same color but a different
    /// emitiveColor returns the first entry unchanged.
    /// </summary>
    public ImpactMaterials GetForColor(Color color, Color emitiveColor)
    {
        var colorHash = color.GetHashCode();
        if (_materials.ContainsKey(colorHash) == false)
        {
            _materials[colorHash] = new ImpactMaterials(_baseMaterial, color, emitiveColor);
        }

        return _materials[colorHash];
    }

    /// <summary>
    /// Counts the distinct color keys cached so far.
    /// </summary>
    public int GetCount()
    {
        return _materials.Count;
    }

    public void Cleanup()
    {
        foreach (var item in _materials.Values)
        {
            item.Cleanup();
        }
        _materials.Clear();
    }
}
