/*
 * Links one hero's tooltip in a room UI to an upgrade chest. Once the chest is initialized, it
 * records the chest's hero index. From then on it shows an upgrade-not-taken text on that hero
 * whenever the unlocked chest is enabled, and clears the text when the chest is disabled. Taking
 * an upgrade stops this enable/disable tracking and clears the hero's text. SetRoomUI must be
 * called before the chest initializes or is enabled, because every handler writes through the room
 * UI's tooltip keeper.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

public class AmeliorationChestPlayerInfoSetter : MonoBehaviour
{
    /// <summary>
    /// Starts at -1 so ResetUI skips clearing until a chest has supplied a hero index.
    /// </summary>
    [SerializeField] private int _playerIndex = -1;
    [SerializeField] private AmeliorationChest _chest;
    [SerializeField] private DefaultRoomUI _roomUI;

    /// <summary>
    /// Guards against attaching a chest twice; Start only uses the serialized chest when SetChest
    /// has not already run.
    /// </summary>
    private bool _chestSet;
    private Logger _logger = new Logger(Logger.Level.Info, nameof(AmeliorationChestPlayerInfoSetter));

    private void Start()
    {
        if (!_chestSet && _chest)
        {
            SetChest(_chest);
        }
    }

    public void SetRoomUI(DefaultRoomUI roomUI)
    {
        _roomUI = roomUI;
    }

    public void SetChest(AmeliorationChest chest)
    {
        if (!chest)
        {
            _logger.Error("null chest");
            return;
        }
        if (_chestSet)
        {
            _logger.Error("chest already set");
            return;
        }

        _chestSet = true;
        _chest = chest;
        _logger.Info($"{gameObject.GetFullPath()} - Initialize events; attach to chest: {_chest.name}.");
        
        // Handles both orders: a chest that finished initializing before this call is processed
        // now, otherwise the handler waits for its event.
        if (_chest.Initialized)
        {
            OnChestInizialized(_chest);
        }
        else
        {
            _chest.OnInitialized += OnChestInizialized;
        }
        _chest.OnAmeliorationTaken += OnAmeliorationTaken;
    }

    private void OnDestroy()
    {
        if (_chest)
        {
            _chest.OnInitialized -= OnChestInizialized;
            _chest.OnAmeliorationTaken -= OnAmeliorationTaken;
            _chest.OnEnabled -= OnChestEnabledOnUpgradeNotPicked;
            _chest.OnDisabled -= OnChestDisabledOnUpgradeNotPicked;
        }
        // ResetUI checks the index range and Globals, so this does nothing when no hero index was
        // recorded or Globals is gone.
        ResetUI();
    }

    private void OnChestInizialized(Chest _)
    {
        _logger.Info($"{gameObject.GetFullPath()} - chest initialized");
        // Enable/disable tracking is subscribed only here, after the hero index is known, because
        // those handlers look the hero up by that index.
        _playerIndex = _chest.GetHeroIndex().Value;
        // A chest that is already active gets its text shown now rather than waiting for its next
        // enable.
        if (_chest.isActiveAndEnabled)
        {
            OnChestEnabledOnUpgradeNotPicked(_chest);
        }
        _chest.OnEnabled += OnChestEnabledOnUpgradeNotPicked;
        _chest.OnDisabled += OnChestDisabledOnUpgradeNotPicked;
    }

    private void OnChestEnabledOnUpgradeNotPicked(Chest chest)
    {
        // A locked chest leaves the tooltip untouched in both the enable and disable handlers.
        if (_chest.IsLocked)
        {
            return;
        }
        Hero hero = Globals.Instance.GetAllHeroes().At(_playerIndex);
        _roomUI.InGameHeroTooltipKeeper.SetTextForHero(hero, new LocalizedString("Default", "UPGRADE_NOT_TAKEN"));
    }

    private void OnChestDisabledOnUpgradeNotPicked(Chest chest)
    {
        if (_chest.IsLocked)
        {
            return;
        }
        ResetUI();
    }

    private void DisplayNotPickedText()
    {
        Hero hero = Globals.Instance.GetAllHeroes().At(_playerIndex);
        _roomUI.InGameHeroTooltipKeeper.SetTextForHero(hero, new LocalizedString("Default", "UPGRADE_NOT_TAKEN"));
    }

    private void OnAmeliorationTaken(AmeliorationChest a, HeroAmelioration heroAmelioration)
    {
        // Unsubscribing first keeps later enable/disable events from showing the not-taken text
        // again once an upgrade has been picked.
        _chest.OnEnabled -= OnChestEnabledOnUpgradeNotPicked;
        _chest.OnDisabled -= OnChestDisabledOnUpgradeNotPicked;
        Hero hero = Globals.Instance.GetAllHeroes().At(_playerIndex);
        _roomUI.InGameHeroTooltipKeeper.ResetHero(hero);
    }

    private void ResetUI()
    {
        // Example: with three heroes, index 2 is cleared, while -1 or 3 is skipped.
        if (_playerIndex >= 0 && Globals.Instance && _playerIndex < Globals.Instance.GetAllHeroes().Count())
        {
            Hero hero = Globals.Instance.GetAllHeroes().At(_playerIndex);
            _roomUI.InGameHeroTooltipKeeper.ResetHero(hero);
        }
    }
}
