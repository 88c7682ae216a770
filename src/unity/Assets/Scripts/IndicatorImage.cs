/*
 * Data asset for one selectable indicator: its sprite, its localized display name, the internal
 * name used for lookups, and whether it is unlocked by default.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "Indicator", menuName = "ScriptableObjects/Indicators/Indicator")]
public class IndicatorImage : ScriptableObject
{
    [SerializeField]
    private bool _unlockedByDefault;
    [SerializeField]
    private string _internalName;
    [SerializeField]
    private LocalizedString _name;
    [SerializeField]
    private Sprite _image;

    public bool UnlockedByDefault => _unlockedByDefault;
    public string InternalName => _internalName;
    public LocalizedString Name => _name;
    public Sprite Image => _image;
}
