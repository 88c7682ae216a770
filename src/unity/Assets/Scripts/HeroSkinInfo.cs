/*
 * Skin definition asset: which hero may use it, whether it is unlocked by default, and which
 * renderer changes to make when it is applied to a HeroModifiableSkin.
 */
using AYellowpaper.SerializedCollections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "HeroSkinInfo", menuName = "ScriptableObjects/HeroSkinInfo")]
public class HeroSkinInfo : ScriptableObject
{
    [SerializeField]
    private bool _unlockedByDefault;
    [SerializeField]
    private string _internalName;
    [SerializeField]
    public LocalizedString Name;
    /// <summary>
    /// Null makes the skin available to every hero; HeroSkinsInfos filters on this field.
    /// </summary>
    [SerializeField, Tooltip("If null: skin is for all heroes")]
    private HeroInfo _onlyForHero;

    [SerializeField]
    private Material _toApplyToAll;
    [SerializeField]
    private List<string> _allExcepts;

    /// <summary>
    /// Keys are passed as they stand to SetRendererActive and SetRendererMaterial.
    /// </summary>
    [SerializeField]
    private SerializedDictionary<string, bool> _changeActive;
    [SerializeField]
    private SerializedDictionary<string, Material> _changeMaterial;

    public bool UnlockedByDefault => _unlockedByDefault;
    public string InternalName => _internalName;
    public HeroInfo OnlyForHero => _onlyForHero;

    public void ApplySkinTo(HeroModifiableSkin heroModifiableSkin)
    {
        // Reverts first, then applies the activations, then the per-key materials, and last
        // _toApplyToAll with _allExcepts, so the shared material is set after all per-key changes.
        heroModifiableSkin.RevertAllModification();

        foreach (var pair in _changeActive)
        {
            heroModifiableSkin.SetRendererActive(pair.Key, pair.Value);
        }

        foreach (var pair in _changeMaterial)
        {
            heroModifiableSkin.SetRendererMaterial(pair.Key, pair.Value);
        }

        if (_toApplyToAll)
        {
            heroModifiableSkin.SetAllRendererMaterial(_toApplyToAll, _allExcepts);
        }
    }
}
