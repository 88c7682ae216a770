/*
 * Shows one icon per hero model and, for each joined player, a colored marker placed under the
 * icon of the hero that player currently highlights. Awake builds the icons and listens for join
 * and leave on every selection panel. A join creates the marker and subscribes to that panel's
 * selection events, which move or animate the marker. A leave undoes both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroesSelectionIconsPanel : MonoBehaviour
{
    [SerializeField]
    private HeroSelectionManager _heroSelectionManager;
    [SerializeField]
    private RectTransform _iconsParent;
    [SerializeField]
    private GameObject _iconPrefab;
    [SerializeField]
    private GameObject _playerIndicatorPrefab;
    private List<HeroSelectionIconPanel> _heroIcons;
    /// <summary>
    /// Holds one marker per joined panel. Whether a key exists is what guards against repeated
    /// joins and leaves.
    /// </summary>
    private Dictionary<HeroSelectionPanel, GameObject> _indicators;

    private void Awake()
    {
        _heroIcons = new List<HeroSelectionIconPanel>();
        _indicators = new Dictionary<HeroSelectionPanel, GameObject>();

        // Icons are added in model order, so _heroIcons[i] is the icon for hero index i as read
        // from SelectedHeroIndex.
        foreach (var model in _heroSelectionManager.HeroSelectionModels)
        {
            var icon = GameObjectFactory.Instantiate(_iconPrefab, _iconsParent);
            HeroInfo heroInfo = model.GetComponent<HeroInfoDetentor>().HeroInfo;
            var heroIcon = icon.GetComponent<HeroSelectionIconPanel>();
            heroIcon.Initialize(heroInfo);
            _heroIcons.Add(heroIcon);
        }
        foreach (var selection in _heroSelectionManager.SelectionsPanels)
        {
            selection.OnJoin += SetHeroSelectionStart;
            selection.OnLeave += SetHeroSelectionStop;
        }
    }

    private void OnDestroy()
    {
        // Unity's bool conversion is false for a destroyed manager, so teardown skips
        // unsubscribing in that case.
        if (_heroSelectionManager)
        {
            foreach (var selection in _heroSelectionManager.SelectionsPanels)
            {
                selection.OnJoin -= SetHeroSelectionStart;
                selection.OnLeave -= SetHeroSelectionStop;
            }
        }
    }

    private void OnDisable()
    {
    }

    private void SubscribeToHeroSelecter(HeroSelectionPanel selection)
    {
        selection.OnSelectionChange += OnSelectionChanged;
        selection.OnHeroSelected += OnHeroSelected;
        selection.OnHeroUnselected += OnHeroUnselected;
    }

    private void UnsubscribeToHeroSelecter(HeroSelectionPanel selection)
    {
        selection.OnSelectionChange -= OnSelectionChanged;
        selection.OnHeroSelected -= OnHeroSelected;
        selection.OnHeroUnselected -= OnHeroUnselected;
    }

    private void SetHeroSelectionStart(HeroSelectionPanel selection)
    {
        // A join shows this panel again if it was hidden, even when the join is a repeat.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);

        }
        // A repeated join is ignored, so the panel keeps exactly one marker and one set of
        // handlers.
        if (_indicators.ContainsKey(selection))
        {
            return;
        }
        int selectedHeroIndex = selection.SelectedHeroIndex;
        var indicator = GameObjectFactory.Instantiate(_playerIndicatorPrefab, _heroIcons[selectedHeroIndex].IndicatorsParent);
        // The marker takes the joined player's main color.
        indicator.GetComponentInChildren<Image>().color = Globals.Instance.GetColorDataForPlayer(selection.PlayerIndex).MainColor;
        _indicators.Add(selection, indicator);
        SubscribeToHeroSelecter(selection);
    }

    private void OnSelectionChanged(HeroSelectionPanel selection, int _, int __)
    {
        // The marker moves under the newly highlighted hero's icon. The two int arguments are not
        // used.
        _indicators[selection].transform.SetParent(_heroIcons[selection.SelectedHeroIndex].IndicatorsParent);
    }

    private void OnHeroSelected(HeroSelectionPanel selection)
    {
        if (gameObject.activeInHierarchy)
            _indicators[selection].GetComponent<TweenEffectsPlayer>().DoAnimation("Selected");
    }

    private void OnHeroUnselected(HeroSelectionPanel selection)
    {
        if (gameObject.activeInHierarchy)
            _indicators[selection].GetComponent<TweenEffectsPlayer>().DoAnimation("Selected", true);
    }

    private void SetHeroSelectionStop(HeroSelectionPanel selection)
    {
        if (!_indicators.ContainsKey(selection))
        {
            return;
        }
        // Handlers are removed before the marker is destroyed and dropped, so later events can't
        // look up a missing key.
        UnsubscribeToHeroSelecter(selection);
        GameObjectFactory.Destroy(_indicators[selection]);
        _indicators.Remove(selection);
    }
}
