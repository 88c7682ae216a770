/*
 * Rebuilds the shop card list each time the panel is enabled. Old cards are removed, and one
 * ShopElementUI is spawned per configured Unlockable in sort order, each with a staggered entry
 * animation and a purchase callback. Button navigation and the initial selection are then set up.
 * While enabled, the panel holds a SavedInfo save lock, which is released on disable or destroy.
 * Any purchase refreshes every card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanelUI : MonoBehaviour
{
    public IEnumerable<Unlockable> Unlockables => _unlockables;

    [SerializeField] private List<Unlockable> _unlockables;
    [SerializeField] private Transform _shopElementsParent;

    [SerializeField] private GameObject _shopElementPrefab;

    private SavedInfo.SaveLock _saveLock;
    private void OnDestroy()
    {
        _saveLock?.Dispose();
    }

    /// <summary>
    /// Items that can be bought come first, sorted by ascending cost. Next come blocked items with
    /// no failing condition, then blocked items with a failing condition, and unlocked items last.
    /// OrderBy is stable, so equal keys keep their list order.
    /// </summary>
    private int GetUnlockableOrder(Unlockable unlockable)
    {
        if(unlockable.IsUnlocked())
        {
            return int.MaxValue;
        }
        else if (!unlockable.CanUnlock())
        {
            if(unlockable.GetFirstFailingCondition() != null)
            {
                return int.MaxValue - 1;
            }
            else
            {
                return int.MaxValue - 2;
            }
        }
        else 
        {
            return unlockable.Cost;
        }
    }
    private void OnEnable()
    {
        _shopElementsParent.DestroyAllChildren(false);
        float delay = 0;
        int index = 0;
        foreach (Unlockable unlockable in _unlockables.OrderBy(u => GetUnlockableOrder(u)))
        {
            var shopElementGO = GameObjectFactory.Instantiate(_shopElementPrefab, _shopElementsParent, GameObjectFactory.PositionType.Original);
            var shopElement = shopElementGO.GetComponent<ShopElementUI>();
            shopElement.name = unlockable.name;
            shopElement.Initialize(unlockable);
            shopElement.OnBuyed += OnBuy;
            index++;
            // Each card waits a shrinking step longer than the previous one, 0.1^(0.6·index),
            // giving about 0.251, 0.314 and 0.330 s for the first three cards.
            delay += Mathf.Pow(0.1f, (index * 0.6f));
            shopElement.PlayEntryAnimation(delay);
        }

        BindButtonsNavigation();

        this.StartCoroutineDoAtTheEndOfFrame(SelectFirstInteractable);

        // The lock is held for as long as the panel stays enabled.
        _saveLock = SavedInfo.Instance.GetSaveLock();
    }

    private void OnDisable()
    {
        _saveLock?.Dispose();
        // Nulled so that an OnDestroy after a disable does not dispose the same lock again.
        _saveLock = null;
    }

    private void BindButtonsNavigation()
    {
        var elementsUi = _shopElementsParent.GetComponentsInChildren<ShopElementUI>();
        for (int i = 0; i < elementsUi.Count(); ++i)
        {
            Button button = elementsUi[i].Button;
            // Navigation follows each button's interactable state at enable time and is not
            // recomputed after a purchase.
            if (!button.interactable)
            {
                button.navigation = new Navigation()
                {
                    mode = Navigation.Mode.None
                };
            }
            else
            {
                button.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Automatic
                };
            }
        }
    }

    private void SelectFirstInteractable()
    {
        var interactable = _shopElementsParent.GetComponentsInChildren<ShopElementUI>().FirstOrDefault(s => s.Button.interactable);
        if(interactable)
        {
            interactable.Button.Select();
        }
        else
        {
            Debug.Log("No interactable found.");
        }
    }

    private void OnBuy(ShopElementUI buyed)
    {
        // Every card is refreshed because one unlock can change other items' dependency conditions
        // or availability.
        var shopElements = _shopElementsParent.GetComponentsInChildren<ShopElementUI>();
        foreach (var shopElement in shopElements)
        {
            shopElement.UpdateDisplay();
        }
    }

    public bool CanBuyOne()
    {
        // Reads the configured list, not the spawned cards, so it works even before the panel has
        // been enabled.
        return Unlockables.Any(u => u.LockedAndCanUnlock());
    }
}
