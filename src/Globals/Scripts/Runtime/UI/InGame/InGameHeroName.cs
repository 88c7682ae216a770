/*
 * Shows a hero's localized name; SetHero binds the text to the hero info's localized Name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class InGameHeroName : MonoBehaviour
{
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private TMP_Text _text;
    
    public void SetHero(Hero hero)
    {
        _text.SetLocalizedString(hero.HeroInfo.Name);
    }
}
