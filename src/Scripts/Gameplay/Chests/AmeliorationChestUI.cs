/*
 * Chest UI object that shows the chest's current choice through a HeroAmeliorationUIOnSelect and
 * plays tween animations for taking and rerolling. It also hides the stars while a chest tooltip
 * is shown, and waits before doing so when a tween has not started yet or is still running.
 */
using UnityEngine;
using UnityEngine.Localization;

public class AmeliorationChestUI : MonoBehaviour, IChestUISpawnableObject
{
    [SerializeField] HeroAmeliorationUIOnSelect _heroAmeliorationUIOnSelect = null;
    [SerializeField] private TweenEffectsPlayer _tweenEffect;
    private AmeliorationChest _ameliorationChest;
    private bool _displayStars;

    private void Awake()
    {
        _displayStars = _heroAmeliorationUIOnSelect.AreStarsDisplayed();
    }

    public void SetChest(Chest chest)
    {
        // The cast throws if the chest is not an AmeliorationChest.
        _ameliorationChest = (AmeliorationChest)chest;
    }

    public void SetColor(Color color)
    {
    }

    public void SetEmpty()
    {
        _tweenEffect.DoAnimation("Take");
    }

    public void PlayRerollAnimation()
    {
        _ameliorationChest.PlayNotifyEffects();

        if (_tweenEffect.HasAnimation("Reroll"))
            _tweenEffect.DoAnimation("Reroll");
    }

    public void UpdateDisplay()
    {
        HeroAmelioration amelioration = _ameliorationChest.GetDisplaiAmelioration();

        if (!amelioration)
            return;

        _heroAmeliorationUIOnSelect.SetAmelioration(_ameliorationChest.OnlyForHero , amelioration);
    }

    public void OnSetChestTooltip(LocalizedString localizedString)
    {
        // Cancels any delayed star hide left over from an earlier call.
        StopAllCoroutines();

        // The star setting was cached in Awake; if stars were off at that point, tooltips never
        // change them.
        if ( !_displayStars )
            return;

        if (!_tweenEffect.enabled)
            return;

        if (localizedString != null)
        {
            // While the tween has not started or is still running, the stars are hidden 1.25 s
            // later, and only if the chest tooltip is still active at that moment.
            if (!_tweenEffect.AtLeastOneAnimationStarted || _tweenEffect.IsAnimationOnGoing())
            {
                StopAllCoroutines();

                CoroutineUtils.StartCoroutineDoAfterXSec(this, 1.25f, () =>
                {
                    if (_ameliorationChest.IsTooltipTextActive())
                    {
                        _heroAmeliorationUIOnSelect.SetStarsDisplayed(false);
                    }
                });

                return;
            }
        }

        // In every other case, the stars show exactly when there is no tooltip string.
        _heroAmeliorationUIOnSelect.SetStarsDisplayed(localizedString == null);

    }
}
