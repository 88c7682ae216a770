/*
 * Runs one player's column of the hero selection screen as a state machine that steps through
 * WaitJoin, HeroSelection, SkinSelection, IndicatorSelection and Ready. Initialize binds the panel
 * to a manager and a player index, OnEnable builds the input actions, and SetPlayerJoined assigns
 * devices and enters hero selection. After that, input callbacks move the state forward or back
 * through SetState, which tears down the old state's UI before it sets up the new one. Changing
 * hero rebuilds the preview model under _modelParent, and skin and indicator indices cycle through
 * the unlocked lists. Events report joins, hero changes, readiness and leaving.
 */
using System;
using System.Linq;
using AYellowpaper.SerializedCollections;
using DG.Tweening;
using HeroGlobalLevels;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.UI;

public class HeroSelectionPanel : MonoBehaviour
{
    /// <summary>
    /// The declaration order matters: SetState compares states with CompareTo and moves with +1 or
    /// -1, so the values must stay in the order the player goes through them.
    /// </summary>
    private enum State
    {
        WaitJoin,
        HeroSelection,
        SkinSelection,
        IndicatorSelection,
        Ready,
    }

    [Header("Panels to display")]
    [SerializeField] private Transform _waitJoinPanel;
    [SerializeField] private TweenEffectsPlayer _playerJoinedPanel;
    [SerializeField] private Transform _heroInfoPanel;
    [SerializeField] private SelectionCosmeticPanel _skinPanel;
    [SerializeField] private SelectionCosmeticPanel _indicatorPanel;
    [SerializeField] private RawImage _heroModelImage;
    [SerializeField] private HeroLevelPanel _heroLevelPanel;
    [SerializeField] private Image _heroPortraitImage;
    
    [Header("UI Elements")]
    [SerializeField] private Image _mainPanel;
    [SerializeField] private SelectionHeroNameAndLevel _selectionHeroNameAndLevel;
    [SerializeField] private TMPro.TMP_Text _lockedText;
    [SerializeField] private HeroAmeliorationUIOnSelect _defaultHeroAmelioration;
    
    [Header("Model")]
    [SerializeField] private Transform _modelParent;
    
    [Header("Cosmetic")]
    [SerializeField] private Image _indicatorImageUI;
    [SerializeField] private Image _indicatorReadyUI;
    [SerializeField] private IndicatorsImages _indicatorImages;

    [Header("Sounds")]
    [SerializeField] private AudioClip _changeSound;
    [SerializeField] private AudioClip _validateSound;
    [SerializeField] private AudioClip _cancelSound;
    
    [Header("Ready")]
    [SerializeField] private GameObjectsActiver _onReady;

    [Header("Particles")]
    [SerializeField] private ParticleSystem _selectionChangeParticles;

    [Header("Levels controls")]
    [SerializeField] private TMPro.TMP_Text[] _levelsControlTexts;

    private HeroSelectionManager _selectionManager;

    public bool IsWaiting => _state == State.WaitJoin;
    public bool IsReady => _state == State.Ready;

    private GamepadShaker _gamepadShaker;

    /// <summary>
    /// SetHero raises this with the panel, the previous hero index and the new one.
    /// </summary>
    public event Action<HeroSelectionPanel, int, int> OnSelectionChange;
    public event Action<HeroSelectionPanel> OnJoin;
    
    /// <summary>The player has confirmed their hero and skin.</summary>
    public event Action<HeroSelectionPanel> OnBecomeReady;
    /// <summary>When ready state is canceled.</summary>
    public event Action<HeroSelectionPanel> OnReadyCanceled;

    public event Action<HeroSelectionPanel> OnHeroSelected;
    /// <summary>When go back from finalized selection.</summary>
    public event Action<HeroSelectionPanel> OnHeroUnselected;
    /// <summary>When left or cancel selection phase.</summary>
    public event Action<HeroSelectionPanel> OnLeave;

    private PlayerActions _playerActions;
    private HeroSelectableModel _selectableModel;
    /// <summary>The selectable model in the HeroSelectionPanel that represents the hero.</summary>
    public HeroSelectableModel SelectableModel => _selectableModel;
    private HeroSkinInfo[] _selectedHeroUnlockedSkins;

    private IndicatorImage[] _unlockedIndicators;

    private int _playerIndex;
    public int PlayerIndex => _playerIndex;

    /// <summary>
    /// Stays null until SetPlayerJoined and is cleared again on return to WaitJoin; SetHero passes
    /// it to the level panel.
    /// </summary>
    public InputDevice[] Devices { get; private set; }

    private State _state;
    private int _selectedHeroIndex;
    public int SelectedHeroIndex => _selectedHeroIndex;
    
    private Color _color;

    /// <summary>
    /// Tracks whether the default amelioration card is shown for the current hero, so that entering
    /// HeroSelection and closing the level panel can show it again.
    /// </summary>
    private bool _ameliorationDisplayed;
    private int _selectedIndicatorIndex;
    /// <summary>
    /// Reads _unlockedIndicators, which is first filled when IndicatorSelection is entered, so use
    /// this only after that state has been reached.
    /// </summary>
    public IndicatorImage SelectedIndicatorImage => _unlockedIndicators[_selectedIndicatorIndex];
    private int _selectedSkinIndex;
    /// <summary>
    /// Reads _selectedHeroUnlockedSkins, which is filled when SkinSelection is entered for the
    /// current hero.
    /// </summary>
    public HeroSkinInfo SelectedSkin => _selectedHeroUnlockedSkins[_selectedSkinIndex];
    public bool IsHeroLevelDisplayed => _heroLevelPanel.IsShown();

    /// <summary>
    /// Holds the designed alpha, which leaving Ready restores after Ready raised it to 1.
    /// </summary>
    private float _mainPanelInitialAlpha;

    /// <summary>
    /// Must run before the player joins, because it sets the player index that SetHero uses and the
    /// shaker that SetPlayerJoined and SetState call.
    /// </summary>
    public void Initialize(HeroSelectionManager heroSelectionManager, int playerIndex)
    {
        _selectionManager = heroSelectionManager;
        _playerIndex = playerIndex;
        
        ColorInfoData colorData = Globals.Instance.GetColorDataForPlayer(playerIndex);
        _color = colorData.MainColor;

        // Captured before tinting so the player colour keeps the panel's designed translucency.
        _mainPanelInitialAlpha = _mainPanel.color.a;
        _mainPanel.color = _color.CloneWithAlpha(_mainPanelInitialAlpha);
        _selectionHeroNameAndLevel.SetColor(_color);
        
        _gamepadShaker = GamepadShakersManager.Instance.GetAndAddIfNecessary(_playerIndex);
    }

    private void OnEnable()
    {
        // A new PlayerActions is built on each enable and disposed in OnDisable; its map stays off
        // until SetPlayerJoined enables it.
        _playerActions = new PlayerActions();
        _playerActions.CharacterSelectionMenu.NextCharacter.performed += _ => OnNextCharacter();
        _playerActions.CharacterSelectionMenu.PreviousCharacter.performed += _ => OnPreviousCharacter();
        _playerActions.CharacterSelectionMenu.Cancel.performed += _ => CancelSelection();
        _playerActions.CharacterSelectionMenu.ChooseCharacter.performed += _ => ChoseCurrent();
        _playerActions.CharacterSelectionMenu.Level.performed += _ => ToggleDisplayLevels();
    }

    private void OnDisable()
    {
        _playerActions?.Dispose();
        _gamepadShaker?.Clear();
    }

    /// <summary>
    /// Limiting the actions to the joining player's devices stops other players' input from driving
    /// this panel. Devices is set before SetHero(0) because SetHero hands it to the level panel.
    /// </summary>
    public void SetPlayerJoined(InputDevice[] devices)
    {
        _playerActions.devices = new ReadOnlyArray<InputDevice>(devices);
        Devices = devices;

        // Each level hint gets the icon for this player's Level binding, which depends on the
        // devices just assigned.
        foreach (TMPro.TMP_Text text in _levelsControlTexts)
        {
            text.GetLocalizedString().AddOrSetParameter("input", ControlsCode.GetIconBaliseFor(_playerActions.CharacterSelectionMenu.Level));
        }
        
        _gamepadShaker.SetDevice(devices);

        _playerActions.CharacterSelectionMenu.Enable();
        SetState(State.HeroSelection);

        // A newly joined player always starts on the first hero model.
        SetHero(0);

        OnJoin?.Invoke(this);
    }

    /// <summary>
    /// Works in two phases: a leave switch on the current state, then an entry switch on the new
    /// one. comparison is +1 going forward and -1 going back; it decides whether hero selection
    /// plays selected or unselected feedback and which way to skip states that offer a single
    /// option.
    /// </summary>
    private void SetState(State state)
    {
        // Set leave state
        bool readyCanceled = false;
        State oldState = _state;
        int comparison = Math.Sign(state.CompareTo(oldState));
        switch (_state)
        {
            case State.WaitJoin:
                _waitJoinPanel.gameObject.SetActive(false);
                break;
            case State.HeroSelection:
                _heroInfoPanel.gameObject.SetActive(false);
                _defaultHeroAmelioration.gameObject.SetActive(false);
                foreach (TMPro.TMP_Text text in _levelsControlTexts)
                {
                    text.enabled = false;
                }

                // Only leaving hero selection forward marks the model as chosen; cancelling back
                // to WaitJoin does not.
                if (comparison > 0)
                {
                    _selectableModel.SetSelected(true);
                    _selectableModel.GetHeroSoundsPlayer().PlaySelected();
                    
                    OnHeroSelected?.Invoke(this);
                }
                break;
            case State.SkinSelection:
                _skinPanel.gameObject.SetActive(false);
                break;
            case State.IndicatorSelection:
                _heroModelImage.enabled = true;
                _indicatorPanel.gameObject.SetActive(false);
                break;
            case State.Ready:
                _mainPanel.color = _mainPanel.color.CloneWithAlpha(_mainPanelInitialAlpha);
                _heroInfoPanel.gameObject.SetActive(false);
                _onReady.Revert();

                readyCanceled = true;
                break;
        }

        _state = state;

        // Raised after _state changes, so listeners already see IsReady as false.
        if (readyCanceled)
        {
            OnReadyCanceled?.Invoke(this);
        }
        
        // Set entry state
        switch (_state)
        {
            // Releases the player: clears the devices, disables the map and detaches the shaker
            // before OnLeave is raised.
            case State.WaitJoin:
                _waitJoinPanel.gameObject.SetActive(true);

                _playerJoinedPanel.PlayHideAnimation();
                Devices = null;
                _playerActions.devices = null;
                _playerActions.CharacterSelectionMenu.Disable();
                _gamepadShaker.Clear();
                _gamepadShaker.SetDevice(null);
                
                OnLeave?.Invoke(this);
                break;
            case State.HeroSelection:
                _playerJoinedPanel.PlayEntryAnimation();
                _heroInfoPanel.gameObject.SetActive(true);

                if (_ameliorationDisplayed)
                {
                    _defaultHeroAmelioration.gameObject.SetActive(true);
                    _defaultHeroAmelioration.GetComponent<TweenEffectsPlayer>().DoAnimation("appear", false);
                }
                
                _heroModelImage.enabled = true;
                foreach (TMPro.TMP_Text text in _levelsControlTexts)
                {
                    text.enabled = true;
                }

                // The model is unselected only when coming back from a later state; joining from
                // WaitJoin has comparison +1 and skips this.
                if (comparison < 0)
                {
                    _selectableModel.SetSelected(false);
                    _selectableModel.GetHeroSoundsPlayer().PlayUnselected();
                    
                    OnHeroUnselected?.Invoke(this);
                }
                break;
            case State.SkinSelection:
                // Unlocked skins are fetched again on each entry. SetHero resets
                // _selectedSkinIndex to 0, so a new hero starts on its first skin.
                _selectedHeroUnlockedSkins = CosmeticHandler.Instance.GetSkins().GetUnlockedSkinForHero(_selectableModel.HeroInfo).ToArray();
                SetSelectedSkin(_selectedSkinIndex);
                
                // With one unlocked skin there is nothing to pick, so the state is skipped in the
                // current direction, e.g. forward from HeroSelection to IndicatorSelection or back
                // from IndicatorSelection to HeroSelection. The return stops a second shake,
                // because the nested call already finished entry.
                if (_selectedHeroUnlockedSkins.Length == 1)
                {
                     SetState(_state + comparison);
                     return;
                }
                
                _skinPanel.gameObject.SetActive(true);
                break;
            case State.IndicatorSelection:
                // Indicators follow the same skip rule. The hero image is hidden only when the
                // indicator panel is actually shown.
                _unlockedIndicators = _indicatorImages.GetUnlockedIndicators().ToArray();
                SetIndicatorImage(_selectedIndicatorIndex);
                
                if (_unlockedIndicators.Length == 1)
                {
                    SetState(_state + comparison);
                    return;
                }
                
                _heroModelImage.enabled = false;
                _indicatorPanel.gameObject.SetActive(true);
                break;
            case State.Ready:
                // Ready shows the panel fully opaque and shows the hero info again, which leaving
                // hero selection had hidden.
                _mainPanel.color = _mainPanel.color.CloneWithAlpha(1);
                _heroInfoPanel.gameObject.SetActive(true);
                _onReady.Apply();
                OnBecomeReady?.Invoke(this);
                break;
        }
        
        // Skipped states return before this line, so each transition shakes only once, from the
        // final state.
        ShakeGamepad();
    }

    public void SetAsWait() => SetState(State.WaitJoin);

    /// <summary>
    /// Advances one state. A locked hero only plays its can't-select feedback. An open level panel
    /// is closed first so the info panel and model image are put back before the state change hides
    /// them.
    /// </summary>
    private void ChoseCurrent()
    {
        if (_state == State.Ready) return;

        if (_state == State.HeroSelection && !_selectableModel.IsSelectable)
        {
            _selectableModel.PlayCantSelect();
            return;
        }
        
        if (IsHeroLevelDisplayed) ToggleDisplayLevels();
        
        GlobalSounds.Instance.UISounds.PlaySound(_validateSound);

        SetState(_state + 1);
    }
    /// <summary>
    /// Steps back one state; from HeroSelection this goes to WaitJoin and releases the player.
    /// Ignored while the level panel is open.
    /// </summary>
    private void CancelSelection()
    {
        if (_state == State.WaitJoin) return;
        if (IsHeroLevelDisplayed) return;
        
        GlobalSounds.Instance.UISounds.PlaySound(_cancelSound);

        SetState(_state - 1);
    }

    /// <summary>
    /// Wraps the index with mod so that previous and next cycle through the models, and replaces
    /// the preview model. It updates the lock visuals and, for unlocked heroes, shows the latest
    /// earned default amelioration and sets up the level panel. Skin and indicator choices reset to
    /// 0 because they belonged to the previous hero.
    /// </summary>
    private void SetHero(int index)
    {
        int oldIndex = _selectedHeroIndex;

        index = index.mod(_selectionManager.HeroSelectionModels.Length);
        _selectedHeroIndex = index;

        if (IsHeroLevelDisplayed) ToggleDisplayLevels();

        GameObject prefab = _selectionManager.HeroSelectionModels[_selectedHeroIndex];

        // Clearing first keeps a single preview model under _modelParent.
        _modelParent.DestroyAllChildren(false);
        GameObject model = GameObjectFactory.Instantiate(prefab, _modelParent, GameObjectFactory.PositionType.Parent);
        _selectableModel = model.GetComponent<HeroSelectableModel>();
        _selectableModel.Initialize(_playerIndex, _selectedHeroIndex);
        HeroInfo heroInfo = model.GetComponent<HeroInfoDetentor>().HeroInfo;

        _selectionHeroNameAndLevel.SetHero(_playerIndex, heroInfo);

        bool locked = !_selectableModel.IsSelectable;
        _lockedText.gameObject.SetActive(locked);
        // A locked hero tints the panel grey but keeps its current alpha.
        _mainPanel.color = (locked ? Color.gray : _color).CloneWithAlpha(_mainPanel.color.a);
        _selectionHeroNameAndLevel.SetLocked(locked);

        _heroPortraitImage.sprite = heroInfo.PortraitImage;
        _heroPortraitImage.enabled = !locked;
        
        _ameliorationDisplayed = false;
        _defaultHeroAmelioration.gameObject.SetActive(false);
        if (!locked)
        {
            HeroGlobalLevels.HeroGlobalLevels heroGlobalLevels = HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(_selectedHeroIndex);
            int heroLevel = heroGlobalLevels.GetLevel();

            // Takes the first heroLevel rewards, keeps the default-amelioration ones and reads the
            // Level of the last. For example, at level 4 with such rewards at positions 1 and 3,
            // the one at position 3 is used. The result is null when none has been earned, which
            // leaves the card hidden.
            int? lastDefaultAmeliorationLevel = heroGlobalLevels.HeroRewards.Rewards.Take(heroLevel).OfType<LevelRewardDefaultAmelioration>().LastOrDefault()?.Level;
            if (lastDefaultAmeliorationLevel.HasValue)
            {
                // Indexes the global hero prefabs with the same index as the selection models, so
                // both lists must list heroes in the same order.
                GameObject heroPrefab = Globals.Instance.HeroPrefabs[index];
                HeroAmelioration defaultAmelioration = heroPrefab.GetComponent<HeroStartAmeliorations>().DefaultAmeliorations[lastDefaultAmeliorationLevel.Value];

                _defaultHeroAmelioration.SetAmelioration(null, defaultAmelioration, heroPrefab.GetComponent<Hero>().GetRangeWeapon().Name);
                _defaultHeroAmelioration.gameObject.SetActive(true);
                _defaultHeroAmelioration.GetComponent<TweenEffectsPlayer>().DoAnimation("appear", false);
            
                _ameliorationDisplayed = true;
            }
            
            // Stop then Play restarts the burst even if it is still playing.
            _selectionChangeParticles.Stop();
            _selectionChangeParticles.Play();
        }
        
        if (!locked)
        {
            _heroLevelPanel.SetHero(heroInfo, Devices, _color);
        }

        _selectedIndicatorIndex = 0;
        _selectedSkinIndex = 0;
        OnSelectionChange?.Invoke(this, oldIndex, _selectedHeroIndex);
    }

    /// <summary>
    /// Swaps the hero info, the model image and the amelioration card for the level panel, but only
    /// during hero selection and for unlocked heroes.
    /// </summary>
    private void ToggleDisplayLevels()
    {
        if (_state != State.HeroSelection) return;
        if (!_selectableModel.IsSelectable) return;

        bool displayLevels = !IsHeroLevelDisplayed;
        _heroInfoPanel.gameObject.SetActive(!displayLevels);

        _heroModelImage.enabled = !displayLevels;
        
        if (_ameliorationDisplayed)
        {
            _defaultHeroAmelioration.gameObject.SetActive(!displayLevels);
        }

        if (displayLevels) _heroLevelPanel.Show();
        else _heroLevelPanel.Hide();
    }

    /// <summary>
    /// Applies the chosen skin to the preview model at once, then updates the name label.
    /// </summary>
    private void SetSelectedSkin(int index)
    {
        _selectedSkinIndex = index.mod(_selectedHeroUnlockedSkins.Length);
        _selectedHeroUnlockedSkins[_selectedSkinIndex].ApplySkinTo(_selectableModel.HeroModifiableSkin);

        _skinPanel.Name.SetLocalizedString(_selectedHeroUnlockedSkins[_selectedSkinIndex].Name);
    }
    private void SetIndicatorImage(int index)
    {
        _selectedIndicatorIndex = index.mod(_unlockedIndicators.Length);
        _indicatorImageUI.sprite = _unlockedIndicators[_selectedIndicatorIndex].Image;
        // The ready-state indicator mirrors the one shown in the picker.
        _indicatorReadyUI.sprite = _indicatorImageUI.sprite;
        
        _indicatorPanel.Name.SetLocalizedString(_unlockedIndicators[_selectedIndicatorIndex].Name);
    }

    /// <summary>
    /// Acts on the list that belongs to the current state; in WaitJoin and Ready it returns before
    /// the change sound.
    /// </summary>
    private void OnPreviousCharacter()
    {
        if (_state == State.HeroSelection)
        {
            SetHero(_selectedHeroIndex - 1);
        }
        else if (_state == State.IndicatorSelection)
        {
            SetIndicatorImage(_selectedIndicatorIndex - 1);
        }
        else if (_state == State.SkinSelection)
        {
            SetSelectedSkin(_selectedSkinIndex - 1);
        }
        else
        {
            return;
        }

        GlobalSounds.Instance.UISounds.PlaySound(_changeSound);
    }
    private void OnNextCharacter()
    {
        if (_state == State.HeroSelection)
        {
            SetHero(_selectedHeroIndex + 1);
        }
        else if (_state == State.IndicatorSelection)
        {
            SetIndicatorImage(_selectedIndicatorIndex + 1);
        }
        else if (_state == State.SkinSelection)
        {
            SetSelectedSkin(_selectedSkinIndex + 1);
        }
        else
        {
            return;
        }

        GlobalSounds.Instance.UISounds.PlaySound(_changeSound);
    }

    private void ShakeGamepad()
    {
        _gamepadShaker.Shake(0, 0.25f, 0.5f);
    }

    /// <summary>
    /// Lets outside code trigger the same shake that a state change gives.
    /// </summary>
    public void SetFinalValidation()
    {
        ShakeGamepad();
    }
}
