/*
 * A per-player debrief panel that lists stat cards, computes the player's points and medal, and
 * tracks whether that player is ready. Enable binds a PlayerActions set to the hero's own devices,
 * keeps it in step with device changes and rebuilds the cards. Disable, which also runs on
 * destroy, disposes those actions and unsubscribes. Validate and cancel move a three-step state,
 * None, Cards and Ready, forward and back, and IsFinished reports Ready. EnableEmpty marks a slot
 * with no hero as Ready at once, so it reports finished immediately.
 */
using HeroGlobalLevels;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class DebriefHeroPanel : MonoBehaviour
{
    [SerializeField] private GameObject _cardsPanel;
    [SerializeField] private GameObject _pointsAndMedalPanel;
    [SerializeField] private GameObject _readyPanel;

    [SerializeField] private GameObject _cardsParent;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private GameObject _cardPrefab;
    [SerializeField] private GameObject _crownCardPrefab;

    [SerializeField] private Image _backgroundImage;
    [SerializeField] private TMP_Text _goNextText;

    [Header("Sounds")]
    [SerializeField] private AudioClip _cancelSound;
    [SerializeField] private AudioClip _validateSound;

    [Header("Recap UI")]
    [SerializeField] private TMP_Text _totalPointsText;
    [SerializeField] private Image _rankImage;
    [SerializeField] private Sprite[] _rankSprites;

    [Header("Activers")]
    [SerializeField] private GameObjectsActiver _onShow;

    /// <summary>
    /// Created on each Enable and disposed in Disable; null between them.
    /// </summary>
    private PlayerActions _playerAction;

    private Hero _hero;
    private ColorInfoData _colorData;

    /// <summary>
    /// Comes from GetRank and indexes _rankSprites, so that array needs an entry for every possible
    /// rank.
    /// </summary>
    private int _rank;

    private State _state = State.None;

    public bool IsFinished => _state == State.Ready;

    private void OnDestroy()
    {
        Disable();
    }

    public void EnableEmpty()
    {
        _state = State.Ready;

        _cardsPanel.gameObject.SetActive(false);
        _pointsAndMedalPanel.gameObject.SetActive(false);
    }

    private void AddCard(GameObject cardPrefab, LocalizedString title, string subTitle, string value, bool isBest)
    {
        // Cards are parented under _cardsParent, which ResetCards empties.
        var newCard = GameObjectFactory.Instantiate(cardPrefab, _cardsParent.transform, GameObjectFactory.PositionType.Parent);
        var component = newCard.GetComponent<DebriefHeroCard>();

        component.Initialize(_colorData, title, subTitle, value, isBest);
    }

    private void AddCard(Stats.StatsComparerBase statsComparer)
    {
        var allHeroStats = Globals.Instance.GetAllHeroes().Select((h) => h.HeroStats);

        var heroStats = _hero.HeroStats;

        // Best is judged against the stats of every hero in the level and makes the card
        // darker-tinted and shiny.
        bool isBest = statsComparer.IsBest(heroStats, allHeroStats);

        string details = statsComparer.GetMultipliedDetailsValueString(heroStats);
        string value = statsComparer.GetMultipliedValueString(heroStats);

        AddCard(_cardPrefab, statsComparer.DisplayName, details, value, isBest);
    }

    private void AddPointsCards()
    {
        var heroStats = _hero.GetComponent<Stats.HeroStats>();
        // Only comparers that carry a points multiplier count toward the cards, the total and the
        // rank.
        var pointsComparers = Stats.AllStatsComparer.StatsComparers.Where((s) => s.HavePointsMultiplier).ToArray();
        Stats.ComparersExtension.ComputeTotal(pointsComparers, heroStats, false);

        // A crown holder gets an extra card first, showing the crown bonus points.
        if (heroStats.HaveCrown)
        {
            string points = Stats.ComparersExtension.GetCrownPoints(pointsComparers, heroStats).ToString("0.#");

            LocalizedString medalName = new LocalizedString("Default", "DEBRIEF_CROWN");
            medalName.AddOrSetParameter("imageIndex", 2);

            AddCard(_crownCardPrefab, medalName, $"+{50}% points", $"<color=green>+" + points + "</color>", true);
        }

        // One card per points comparer, in StatsComparers order.
        foreach (var comparer in pointsComparers)
        {
            AddCard(comparer);
        }

        float totalPoints = Stats.ComparersExtension.ComputeTotal(pointsComparers, heroStats, true);

        // Decimals are drawn at half the font size. This size and the formatted count are passed
        // to the localized text as parameters.
        float size = _totalPointsText.fontSize * 0.5f;
        string totalPointStr = TMPTextUtils.GetSmallNumberAfterCommaString(totalPoints, size,  "0.#");

        // A negative total is shown in red instead of the player's color.
        _totalPointsText.color = (totalPoints >= 0) ? _hero.GetColorInfo().MainColor : Color.red;
        LocalizedString localizedString = _totalPointsText.GetLocalizedString();
        localizedString.AddOrSetParameter("count", totalPointStr);
        localizedString.AddOrSetParameter("size", size);

        var allHeroStats = Globals.Instance.GetAllHeroes().Select((h) => h.HeroStats);
        _rank = Stats.ComparersExtension.GetRank(pointsComparers, heroStats, allHeroStats);
        _rankImage.sprite = _rankSprites[_rank];

        // The medal, the win registration and the temporary XP all use this same total and rank;
        // the win is registered only when a global stats instance exists.
        _hero.AddMedal(_rank, totalPoints);

        if(_rank == 0)
        {
            GlobalGameStats.GlobalGameStatsInstancier.Instance?.RegisterHeroWinLevel(Globals.Instance.CurrentLevel.Index, _hero);
        }

        HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(_hero.HeroInfo).AddTempXp(totalPoints);
    }

    public void Enable(Hero hero)
    {
        _hero = hero;
        _colorData = Globals.Instance.GetColorDataForPlayer(hero.PlayerId);
        var playerInputHandler = hero.GetComponent<PlayerInputHandler>();

        // Limiting the action set to the hero's devices keeps one player's input from driving
        // another player's panel.
        _playerAction = new PlayerActions()
        {
            devices = new ReadOnlyArray<UnityEngine.InputSystem.InputDevice>(playerInputHandler.Devices)
        };
        _playerAction.DebriefPanel.Validate.performed += OnInputValidate;
        _playerAction.DebriefPanel.Cancel.performed += OnInputCancel;

        _playerAction.DebriefPanel.Enable();

        playerInputHandler.OnDeviceChanged += OnDeviceChanged;

        // The prompt shows the icon of the validate binding.
        _goNextText.GetLocalizedString().AddOrSetParameter("input", ControlsCode.GetIconBaliseFor(_playerAction.DebriefPanel.Validate));

        _backgroundImage.color = _colorData.MainColor.Darken(0.6f);

        // Clears the cards before rebuilding, so a repeated Enable does not add duplicates.
        ResetCards();
        AddPointsCards();
    }

    private void OnDeviceChanged(PlayerInputHandler handler)
    {
        // Moves the action set to the player's current devices after a device change.
        _playerAction.devices = new ReadOnlyArray<UnityEngine.InputSystem.InputDevice>(handler.Devices);
    }

    public void Disable()
    {
        // May run twice, from a caller and from OnDestroy. The actions are nulled after disposal,
        // and the hero check skips a destroyed hero.
        _playerAction?.Dispose();
        _playerAction = null;

        if (_hero)
        {
            PlayerInputHandler playerInputHandler = _hero.GetComponent<PlayerInputHandler>();
            if (playerInputHandler)
            {
                playerInputHandler.OnDeviceChanged -= OnDeviceChanged;
            }
        }
    }

    private void ShowCards()
    {
        _onShow.Apply();
    }

    private void HideCards()
    {
        _onShow.Revert();
    }

    private void ShowReadyPanel()
    {
        _readyPanel.GetComponent<TweenEffectsPlayer>().PlayEntryAnimation();
    }

    private void HideReadyPanel()
    {
        _readyPanel.GetComponent<TweenEffectsPlayer>().PlayHideAnimation();
    }

    private void ShowPointsAndMedals()
    {
        _pointsAndMedalPanel.gameObject.SetActive(true);
    }

    private void HidePointsAndMedals()
    {
        _pointsAndMedalPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Validate advances None to Cards and Cards to Ready; in Ready it does nothing.
    /// </summary>
    private void OnInputValidate(InputAction.CallbackContext a)
    {
        if (_state == State.Cards)
        {
            SetState(State.Ready);
            GlobalSounds.Instance.UISounds.PlaySound(_validateSound);
        }
        else if (_state == State.None)
        {
            SetState(State.Cards); 
            GlobalSounds.Instance.UISounds.PlaySound(_validateSound);
        }
    }

    /// <summary>
    /// Cancel steps back from Ready to Cards and from Cards to None; in None it does nothing.
    /// </summary>
    private void OnInputCancel(InputAction.CallbackContext a)
    {
        if (_state == State.Ready)
        {
            SetState(State.Cards);
            GlobalSounds.Instance.UISounds.PlaySound(_cancelSound);
        }
        else if (_state == State.Cards)
        {
            SetState(State.None);
            GlobalSounds.Instance.UISounds.PlaySound(_cancelSound);
        }
    }

    private void ResetCards()
    {
        _rankImage.sprite = null;
        _totalPointsText.text = "";
        _cardsParent.transform.DestroyAllChildren(false);
        // Starts the scroll at the bottom, because a normalized position of 0 is the bottom of a
        // vertical ScrollRect.
        _scrollRect.verticalNormalizedPosition = 0.0f;

        _rank = 0;
    }

    private void SetState(DebriefHeroPanel.State state)
    {
        // Leaves the old state first, then enters the new one. Entering Ready hides the points
        // panel and leaving Ready restores it.
        switch (_state)
        {
            case State.Cards:
                HideCards();
                break;
            case State.Ready:
                HideReadyPanel();
                ShowPointsAndMedals();
                break;
        }

        _state = state;

        switch (_state)
        {
            case State.Cards:
                ShowCards();
                break;
            case State.Ready:
                HidePointsAndMedals();
                ShowReadyPanel();
                break;
        }
    }

    private void UpdateCardsDisplayed()
    {
        // If Up and Down are both held, Down wins because it is checked last.
        float moveDirection = 0;
        if (_playerAction.DebriefPanel.Up.IsPressed())
        {
            moveDirection = 1;
        }

        if (_playerAction.DebriefPanel.Down.IsPressed())
        {
            moveDirection = -1;
        }
    
        var content = _scrollRect.content;
        // Uses unscaled time, so scrolling keeps a rate of 200 units per second when the time
        // scale is 0 or reduced. Up moves the content down, about 3.2 units in a 16 ms frame.
        content.position = content.position + Vector3.down * moveDirection * Time.unscaledDeltaTime * 200f;
    }

    enum State
    {
        None,

        Cards,

        Ready
    }

    private void Update()
    {
        // Manual scrolling is read only while the cards are shown.
        if(_state == State.Cards)
        {
            UpdateCardsDisplayed();
        }
    }
}
