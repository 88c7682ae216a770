/*
 * Runs the continue-or-surrender screen shown after defeat; the object deactivates itself on
 * Awake. Enabling it fills the continue counts into the localized status text, plays sounds and
 * queued music, freezes game time with a named time modifier, and locks both buttons for one
 * unscaled second. Continue spends a continue and resets the heroes' died state. Surrender goes
 * through the confirm popup before resetting continues and applying the surrender activators.
 * Disabling removes the music and the time modifier by the same name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Components;

public class DefeatContinueUI : MonoBehaviour
{
    [SerializeField] TMP_Text _continueStatus;
    [SerializeField] Button _continueButton = default;
    [SerializeField] Button _surrenderButton = default;
    [SerializeField] GameObjectsActiver _onSurrenderActivers;

    [Header("Sounds")]
    [SerializeField] bool _playAnnouncer = true;
    [SerializeField] AudioClip _onDisplaySound = default;
    [SerializeField] AudioClip _backgroundMusic = default;

    [SerializeField] ConfirmPopup _confirmPopup = default;

    void Awake()
    {
        gameObject.SetActive(false);
        _continueButton.onClick.AddListener(OnContinueClicked);
        _surrenderButton.onClick.AddListener(OnSurrenderClicked);
    }

    void OnEnable()
    {
        if (_continueStatus)
        {
            _continueStatus.GetLocalizedString().AddOrSetParameters(new() {
                { "LevelContinueCount", Globals.Instance.ContinuesManager.LevelContinueCount },
                { "GlobalContinueCount", Globals.Instance.ContinuesManager.GlobalContinueCount }
            });
        }

        Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_onDisplaySound, volume: 0.5f);
        GlobalSounds.Instance.MusicPlayer.QueuePlay(_backgroundMusic);

        if (_playAnnouncer)
        {
            GlobalSounds.Instance.AnnouncerPlayer.PlayContinue();
        }

        // Multiplying by zero freezes game time through the TimeScaler. The modifier is tagged
        // with the class name so OnDisable can remove exactly this one. The unlock timer below
        // uses unscaled time.
        Globals.Instance.TimeScaler.TimeModifiers.AddMultiply(0f, nameof(DefeatContinueUI));

        _continueButton.Select();
        SetInteractable(false);

        CoroutineUtils.StartCoroutineDoAfterXSecUnscale(this, 1.0f, () => SetInteractable(true));
    }

    void OnDisable()
    {
        GlobalSounds.Instance.MusicPlayer.Dequeue(_backgroundMusic);

        Globals.Instance.TimeScaler.TimeModifiers.RemoveAll(nameof(DefeatContinueUI));
    }

    void OnContinueClicked()
    {
        Globals.Instance.ContinuesManager.UseContinue();

        // Unity null checks guard both objects. Without a game or levels manager, the continue is
        // still spent and the screen simply closes.
        if (Globals.Instance.Game && Globals.Instance.Game.LevelsManager)
        {
            Globals.Instance.Game.LevelsManager.ResetAllHeroesDied();
        }

        gameObject.SetActive(false);
    }

    void OnSurrenderClicked()
    {
        // No cancel callback is passed, so cancelling the popup only hides it and leaves this
        // screen open.
        _confirmPopup.Display(OnSurrenderValidated);
    }

    void OnSurrenderValidated()
    {
        Globals.Instance.ContinuesManager.ResetContinues();
        _onSurrenderActivers.Apply();
        gameObject.SetActive(false);
    }

    void SetInteractable(bool interactable)
    {
        _continueButton.interactable = interactable;
        _surrenderButton.interactable = interactable;

        if (interactable)
        {
            _continueButton.Select();
        }
    }
}
