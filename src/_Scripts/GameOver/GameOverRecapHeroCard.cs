/*
 * Fills a game-over recap card for one hero with the hero's color, portrait and localized total
 * score, plus a text line of medal counts. Hero is exposed so other code can tell which card
 * belongs to which hero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class GameOverRecapHeroCard : MonoBehaviour
{
    [SerializeField] private CanvasGroup _panelCanvasGroup;
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private TMP_Text _totalPoints;
    [SerializeField] private TMP_Text _totalMedals;
    [SerializeField] private Image _portraitImage;
    public CanvasGroup PanelCanvasGroup => _panelCanvasGroup;
    public Hero Hero { get; private set; }
    public void InitializeWith(Hero hero, int rank)
    {
        Hero = hero;
        var col = hero.GetColorInfo().MainColor;
        _backgroundImage.color = col;

        _portraitImage.sprite = hero.HeroInfo.PortraitImage;

        // This sets the count parameter of the localized string attached to the points text. The
        // score is formatted with a small font size of 25.
        _totalPoints.GetLocalizedString().AddOrSetParameter("count", hero.AllLevelsScore.GetSmallNumberAfterCommaString(smallFontSize:25));

        // GottenMedals must have at least four entries. Each tier with a count above zero adds its
        // count and a TextMeshPro sprite tag with that tier's index. Medals of [2,0,1,0] give " 2
        // <sprite index=0> 1 <sprite index=2>". All zeros leave the text empty.
        string medalsString = "";
        if (hero.GottenMedals[0] > 0)
        {
            medalsString += $" {hero.GottenMedals[0]} <sprite index=0>";
        }
        if(hero.GottenMedals[1] > 0)
        {
            medalsString += $" {hero.GottenMedals[1]} <sprite index=1>";
        }
        if (hero.GottenMedals[2] > 0)
        {
            medalsString += $" {hero.GottenMedals[2]} <sprite index=2>";
        }
        if (hero.GottenMedals[3] > 0)
        {
            medalsString += $" {hero.GottenMedals[3]} <sprite index=3>";
        }
        _totalMedals.text = medalsString;

    }
}
