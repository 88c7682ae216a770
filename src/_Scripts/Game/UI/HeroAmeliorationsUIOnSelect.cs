/*
 * Builds a hero's upgrade list panel and keeps it current. Intialize must run first. It creates a
 * PlayerActions set, tints the backgrounds from the hero color and creates three hidden section
 * titles. It then adds a card for each upgrade the hero already has and subscribes to the hero's
 * new-upgrade event, which Uninitialize removes. Each card is inserted right after its section
 * title, and repeated minor upgrades share one card with a count. While enabled, the panel
 * regenerates stats, refreshes card descriptions and scrolls from the Up and Down actions of the
 * hero's devices.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

public class HeroAmeliorationsUIOnSelect : MonoBehaviour
{
    [SerializeField] private Image _backgroundImage = default;
    [SerializeField] private Image _smallAmeliorationBackgroundImage = default;

    [Header("Ameliorations")]
    [SerializeField] private AmeliorationPrefabs _smallAmeliorations = default;

    [Header("Stats")]
    [SerializeField] private RectTransform _heroStatsParent = default;
    [SerializeField] private GameObject _heroStatPrefab = default;

    [Header("Big ameliorations")]
    [SerializeField] private RectTransform _heroAmeliorationsParent = default;

    [Header("Prefabs")]
    [SerializeField] private GameObject _heroAmeliorationPanelPrefab = default;

    [SerializeField] private GameObject _titlePrefab = default;

    [Header("Others")]
    [SerializeField] private GameObject _displayIfEmpty = default;
    [SerializeField] private ScrollRect _scrollRect = default;
    [SerializeField] private PlayerActions _playerActions = default;

    /// <summary>
    /// Holds every card created, searched by name to merge repeated minor upgrades.
    /// </summary>
    private List<HeroAmeliorationUIOnSelect> _ameliorationsUIs = default;
    private GameObject _defaultTitle = default;
    private GameObject _majorTitle = default;
    private GameObject _minorTitle = default;
    private Hero _hero = default;

    private void OnDisable()
    {
        _playerActions?.AdvancedUIActions.Disable();
    }

    private void OnEnable()
    {
        // Before Intialize there is no hero, so enabling does nothing and the actions stay
        // disabled.
        if (!_hero)
        {
            return;
        }

        // Limiting the actions to the hero's devices means only that player's input scrolls this
        // panel.
        _playerActions.devices = _hero.PlayerInputHandler.Devices;
        _playerActions?.AdvancedUIActions.Enable();

        GenerateStats(_hero);

        // Resets the scroll view to the top each time the panel opens.
        _scrollRect.verticalNormalizedPosition = 1f;

        if (_ameliorationsUIs != null)
        {
            foreach (HeroAmeliorationUIOnSelect heroAmeliorationUIOnSelect in _ameliorationsUIs)
            {
                heroAmeliorationUIOnSelect.UpdateDescriptionWithCurrentValues();
            }

        }
    }

    private void Update()
    {
        if(_playerActions == null)
        {
            return;
        }

        float verticalMove = 0f;
        if (_playerActions.AdvancedUIActions.Up.IsPressed())
        {
            verticalMove = 1f;
        }

        if (_playerActions.AdvancedUIActions.Down.IsPressed())
        {
            // Down is checked last, so holding both keys scrolls as if only Down were pressed.
            verticalMove = -1f;
        }

        RectTransform content = _scrollRect.content;
        // Moves the content 1000 units per second of unscaled time, about 16 units in a 0.016 s
        // frame, so it scrolls even while time is paused. Pressing Up moves the content down.
        content.position += Vector3.down * verticalMove * Time.unscaledDeltaTime * 1000;
    }

    private void GenerateAmelioration(Hero hero, HeroAmelioration amelioration)
    {
        bool needToCreateUI = true;

        // Set title index
        int index;
        // The section is chosen in order: the hero's default upgrades first, then minor prefabs,
        // and anything else is major.
        if(hero.GetComponent<HeroStartAmeliorations>().DefaultAmeliorations.Contains(amelioration))
        {
            // The insert index is just after the title, so the newest card appears first under it.
            // The title is shown once its section has a card.
            index = _heroAmeliorationsParent.GetChildren(true).IndexOf(_defaultTitle.transform) + 1;
            _defaultTitle.SetActive(true);
        }
        else if(_smallAmeliorations.GetAllAmeliorationPrefabs().Any(b => amelioration == b))
        {
            index = _heroAmeliorationsParent.GetChildren(true).IndexOf(_minorTitle.transform) + 1;
            _minorTitle.SetActive(true);

            // Check if we already got it
            HeroAmeliorationUIOnSelect ameliorationUIOnSelect = _ameliorationsUIs.FirstOrDefault(a => a.name == amelioration.name);
            if (ameliorationUIOnSelect != null)
            {
                // The count is taken from the hero's full list, so a third copy shows X3, and no
                // new card is made.
                ameliorationUIOnSelect.SetCount(hero.Ameliorations.Count(a => a.name == amelioration.name));
                needToCreateUI = false;
            }
        }
        else
        {
            index = _heroAmeliorationsParent.GetChildren(true).IndexOf(_majorTitle.transform) + 1;
            _majorTitle.SetActive(true);
        }

        if (needToCreateUI)
        {
            Debug.Log(string.Format("{0} - Generate UI for upgrade {1}. Insert at index {2}.", hero.name, amelioration.name, index));

            // Create upgrade UI
            GameObject ameliorationGameObject = Instantiate(_heroAmeliorationPanelPrefab, _heroAmeliorationsParent);
            ameliorationGameObject.transform.SetSiblingIndex(index);
            HeroAmeliorationUIOnSelect ameliorationUIOnSelect = ameliorationGameObject.GetComponent<HeroAmeliorationUIOnSelect>();
            ameliorationUIOnSelect.SetAmelioration(hero, amelioration);
            _ameliorationsUIs.Add(ameliorationUIOnSelect);
        }
    }

    private void AddStat(int spriteIndex, string value)
    {
        GameObjectFactory.Instantiate(_heroStatPrefab, _heroStatsParent)
            .GetComponent<TMP_Text>().text = string.Format("<sprite={0}>{1}", spriteIndex, value);
    }

    private void GenerateStats(Hero hero)
    {
        // Stats are rebuilt from scratch on each enable, so they show current values.
        _heroStatsParent.DestroyAllChildren();

        RangeWeapon rangeWeapon = hero.GetRangeWeapon();

        AddStat(12, string.Format("{0}", hero.Health.GetComputedMaxHealth()));
        // Modifiers are applied to 100 to show a percentage; for example, a modifier that turns
        // 100 into 125 shows 125%.
        AddStat(60, string.Format("{0}%", rangeWeapon.DamageModifier.Compute(100f)));
        AddStat(61, string.Format("{0}%", rangeWeapon.AttackSpeedModifier.Compute(100f)));
    }

    /// <summary>
    /// Titles start hidden, and GenerateAmelioration reveals each one when its section gets a card.
    /// </summary>
    private GameObject CreateTitle(LocalizedString titleText, bool active = false)
    {
        GameObject title = Instantiate(_titlePrefab, _heroAmeliorationsParent);
        title.GetComponent<TMP_Text>().SetLocalizedString(titleText);
        title.SetActive(active);
        return title;
    }

    public void Intialize(Hero hero)
    {
        Debug.Log("Initialize upgrades UI for hero " + hero.name);

        _hero = hero;

        _playerActions = new PlayerActions();

        // Set colors
        Color c = hero.GetColorInfoData().MainColor;
        _smallAmeliorationBackgroundImage.color = ColorUtils.Darken(c, 0.25f).CloneWithAlpha(_smallAmeliorationBackgroundImage.color.a);
        _backgroundImage.color = ColorUtils.Darken(c, 0.5f).CloneWithAlpha(0.5f);

        // Creation order sets the section order in the parent: major, then minor, then default,
        // each appended after the existing children.
        _majorTitle = CreateTitle(new LocalizedString(new TableReference("Default"), new TableEntryReference("UPGRADES_TITLE_MAJOR")));
        _minorTitle = CreateTitle(new LocalizedString(new TableReference("Default"), new TableEntryReference("UPGRADES_TITLE_MINOR")));
        _defaultTitle = CreateTitle(new LocalizedString(new TableReference("Default"), new TableEntryReference("UPGRADES_TITLE_DEFAULT")));

        // Create ameliorations
        _ameliorationsUIs = new List<HeroAmeliorationUIOnSelect>();
        if (hero.Ameliorations.Any())
        {
            foreach (HeroAmelioration amelioration in hero.Ameliorations)
            {
                GenerateAmelioration(hero, amelioration);
            }
        }
        else
        {
            // With no upgrades the empty placeholder is shown, and the first upgrade gained later
            // hides it.
            _displayIfEmpty.gameObject.SetActive(true);
        }

        // Events
        hero.OnGotAmelioration += OnHeroGotAmelioration;
    }

    public void Uninitialize()
    {
        Debug.Log("Uninitialize upgrades " + gameObject.GetFullPath());

        _playerActions?.Dispose();

        if (_hero)
        {
            // Unsubscribing stops new upgrades from adding cards after the panel is torn down.
            _hero.OnGotAmelioration -= OnHeroGotAmelioration;
        }
    }

    private void OnHeroGotAmelioration(Hero hero, HeroAmelioration amelioration)
    {
        GenerateAmelioration(hero, amelioration);
        _displayIfEmpty.gameObject.SetActive(false);
    }
}
