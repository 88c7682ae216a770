/*
 * Shows a tooltip for the chest's shown choice to the chest's reserved hero. One tooltip info
 * object is built per shown choice. It is queued on the hero's in-game tooltip when the chest
 * opens, or when the hero enters the zone while the chest is open. It is removed when the hero
 * leaves or this object is destroyed, and marked as taken when the choice is taken. Changing the
 * shown choice replaces the old tooltip.
 */
using System.Linq;
using UnityEngine;

public class AmeliorationTooltipZoneDisplayer : MonoBehaviour
{
    [SerializeField] private HeroDetector _heroDetector;
    [SerializeField] private AmeliorationChest _chest;
    private InGameHeroTooltipAmeliorationInfo _displayedTooltip;

    /// <summary>
    /// Whichever hero the chest is reserved for; it may be null.
    /// </summary>
    private Hero Hero => _chest.OnlyForHero;

    private void Awake()
    {
        _heroDetector.OnHeroEntered += OnHeroEntered;
        _heroDetector.OnHeroLeaved += OnHeroLeaved;
        _chest.OnOpened += OnOpened;
        _chest.OnDisplayAmeliorationChanged += OnAmeliorationChanged;
        _chest.OnAmeliorationTaken += OnAmeliorationTaken;
        // A choice set before this Awake raised no event here, so it is picked up directly.
        var amelioration = _chest.GetDisplaiAmelioration();

        if (amelioration)
            SetTooltipToAmelioration(amelioration);
    }

    private void OnAmeliorationTaken(AmeliorationChest chest, HeroAmelioration amelioration)
    {
        if (_displayedTooltip == null)
            return;

        // The take effect plays only if the hero is in the zone.
        if (!_heroDetector.GetHeroesIn().Contains(Hero))
            return;

        Globals.Instance.CurrentLevel.GetInGameHeroTooltip(Hero).PlayAmeliorationTaken();
        // Changes the queued object in place, so the tooltip already on screen sees the Taken
        // flag.
        _displayedTooltip.Taken = true;
    }

    private void OnDestroy()
    {
        if (_chest)
        {
            _chest.OnOpened -= OnOpened;
            _chest.OnDisplayAmeliorationChanged -= OnAmeliorationChanged;
            _chest.OnAmeliorationTaken -= OnAmeliorationTaken;
        }

        if (_heroDetector)
        {
            _heroDetector.OnHeroEntered -= OnHeroEntered;
            _heroDetector.OnHeroLeaved -= OnHeroLeaved;
        }
        HideTooltip();
    }

    private void OnHeroEntered(Hero hero)
    {
        if (hero == Hero && _chest.IsOpen)
        {
            DisplayTooltip();
        }
    }

    private void OnHeroLeaved(Hero hero)
    {
        if (hero == Hero && _chest.IsOpen)
        {
            HideTooltip();
        }
    }

    private void OnOpened(Chest _ , GameObject __)
    {
        // Queues the tooltip without checking whether the hero is in the zone.
        DisplayTooltip();
    }

    private void SetTooltipToAmelioration(HeroAmelioration amelioration)
    {
        // The old tooltip is removed before it is replaced. The new one is queued only if the hero
        // is already in the zone.
        HideTooltip();

        _displayedTooltip = new InGameHeroTooltipAmeliorationInfo { HeroAmelioration = amelioration, Taken = false };

        if (_heroDetector.GetHeroesIn().Contains(Hero))
            DisplayTooltip();
    }

    private void OnAmeliorationChanged(AmeliorationChest chest, HeroAmelioration amelioration)
    {
        SetTooltipToAmelioration(amelioration);
    }

    private void DisplayTooltip()
    {
        if (_displayedTooltip == null)
            return;

        Globals.Instance.CurrentLevel.GetInGameHeroTooltip(Hero).QueueTooltip(_displayedTooltip);
    }

    private void HideTooltip()
    {
        // During teardown Globals or the level may already be gone, and then there is nothing to
        // remove from.
        if (!Globals.Instance || !Globals.Instance.CurrentLevel)
            return;

        if (_displayedTooltip == null)
            return;

        // Removal needs both the chest and a reserved hero to look up that hero's tooltip.
        if (_chest && Hero)
            Globals.Instance.CurrentLevel.GetInGameHeroTooltip(Hero).RemoveTooltip(_displayedTooltip);
    }
}
