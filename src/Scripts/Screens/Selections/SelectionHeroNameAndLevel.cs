/*
 * Shows a player's column header: the player number in the player's colour, the hero name and the
 * hero's global level, with the level badge hidden for locked heroes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionHeroNameAndLevel : MonoBehaviour
{
    [SerializeField] private TweenEffectsPlayer _animationPlayer;
    [SerializeField] private TMPro.TMP_Text _playerIndex;
    [SerializeField] private TMPro.TMP_Text _name;
    [SerializeField] private Transform _levelParent;
    [SerializeField] private Image _levelImage;
    [SerializeField] private TMPro.TMP_Text _level;

    public void SetHero(int playerIndex, HeroInfo heroInfo)
    {
        _name.SetLocalizedString(heroInfo.Name);
        // The number shown is one-based, so player index 0 shows as 1.
        _playerIndex.GetLocalizedString().AddOrSetParameter("PlayerIndex", playerIndex + 1);
        
        _level.text = HeroGlobalLevels.HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(heroInfo).GetLevel().ToString();

        _animationPlayer.DoAnimation("change");
    }

    public void SetLocked(bool locked)
    {
        _levelParent.gameObject.SetActive(!locked);
    }

    public void SetColor(Color color)
    {
        // The badge uses the player colour darkened by 0.5. The number uses the colour unchanged
        // and also receives it as a colour tag parameter in its localized text.
        _levelImage.color = color.Darken(0.5f);
        _playerIndex.color = color;

        _playerIndex.GetLocalizedString().AddOrSetParameter("Color", color.GetColorBaliseValue());
    }
}
