/*
 * Asset holding a hero's display data: a localized name and weapon name, two sprites, an index and
 * a debug-only internal name.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "HeroInfo", menuName = "ScriptableObjects/HeroInfo")]

public class HeroInfo : ScriptableObject
{
    [SerializeField] public string InternalName; // Only for debug purpose not to read in game
    [SerializeField] public LocalizedString Name;
    [SerializeField] public LocalizedString WeaponName;
    [SerializeField] public Sprite Image;
    [SerializeField] public Sprite PortraitImage;
    [SerializeField] public int Index;
}
