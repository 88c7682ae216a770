/*
 * Catalog of indicator assets, filtered by unlock state through SavedInfo or looked up by internal
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Indicators", menuName = "ScriptableObjects/Indicators/Indicators")]
public class IndicatorsImages : ScriptableObject
{
    [SerializeField]
    private IndicatorImage[] _indicators;

    public IndicatorImage[] Indicators => _indicators;

    public IEnumerable<IndicatorImage> GetUnlockedIndicators()
    {
        return _indicators.Where(i => i.UnlockedByDefault || SavedInfo.Instance.IsIndicatorUnlocked(i));
    }

    public IEnumerable<string> GetUnlockedIndicatorsNamesWithCurrentLocale()
    {
        // Keeps the order of GetUnlockedIndicators, so the name at position i belongs to the
        // indicator at position i.
        return GetUnlockedIndicators().Select(i => i.Name.GetLocalizedString());
    }

    public IndicatorImage GetIndicatorImageWithName(string name)
    {
        // Returns null when no indicator has that name.
        return _indicators.FirstOrDefault(i => i.InternalName == name);
    }
}
