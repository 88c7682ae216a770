/*
 * Catalog asset of skins, looked up by hero and unlock state, or by internal name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "HeroSkinsInfos", menuName = "ScriptableObjects/HeroSkinsInfos")]
public class HeroSkinsInfos : ScriptableObject
{
    [SerializeField]
    private List<HeroSkinInfo> _skins;

    public IEnumerable<HeroSkinInfo> GetUnlockedSkinForHero(HeroInfo heroInfo)
    {
        // The query is lazy, so unlock state is read from SavedInfo each time the result is
        // enumerated.
        return _skins.Where(s => s.OnlyForHero == null || s.OnlyForHero.Index == heroInfo.Index).Where(s => s.UnlockedByDefault || SavedInfo.Instance.IsSkinUnlocked(s));
    }

    public HeroSkinInfo GetSkinWithName(string name)
    {
        // Returns null when no name matches; when names are duplicated, the first skin in the list
        // is returned.
        return _skins.FirstOrDefault(s => s.InternalName == name);
    }
}
