/*
 * Fills a UI row with a level number and a localized description, and gives both texts the same
 * color.
 */
using UnityEngine;
using UnityEngine.Localization;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Localization.Components;

public class HeroLevelRewardText : MonoBehaviour
{
    [SerializeField] private TMP_Text _level;
    [SerializeField] private TMP_Text _description;

    public void Initialize(int level, LocalizedString description)
    {
        // For example, level 3 shows as "3 -".
        _level.text = $"{level} -";
        _description.SetLocalizedString(description);
    }

    public void SetColor(Color color)
    {
        _level.color = _description.color = color;
    }
}
