/*
 * Caches impact materials per source material. Each material gets one ColorToImpactMaterials,
 * created on first request, which answers per color pair. Cleanup, also run on destroy, cleans
 * every entry and empties the cache.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class ReusableProjectileImpactMaterials : MonoBehaviour
{
    private Dictionary<Material, ColorToImpactMaterials> _materials = new Dictionary<Material, ColorToImpactMaterials>();

    private void OnDestroy() => Cleanup();

    public ImpactMaterials GetImpactMaterials(Material material, Color color, Color emitiveColor)
    {
        if (!_materials.ContainsKey(material))
            _materials[material] = new ColorToImpactMaterials(material);

        return _materials[material].GetForColor(color, emitiveColor);
    }

    public void Cleanup()
    {
        foreach (var v in _materials.Values)
            v.Cleanup();

        _materials.Clear();
    }

    /// <summary>
    /// Inspector button that logs the key count and the sum of each entry's GetCount.
    /// </summary>
    [Button]
    public void LogCount() => Debug.Log($"ColorToImpactMaterials - Log Count - {_materials.Count} material key. {_materials.Values.Sum(v => v.GetCount())} total materials");
}
