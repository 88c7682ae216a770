/*
 * Shows a prompt once every player has chosen a hero, and turns the shared validate input into the
 * final confirmation. The selection manager's "all chose" and "cancel" events show or hide the
 * prompt and enable or disable a private input action set. That set only listens to the devices of
 * the active selections. When validate fires, the component stops listening to the manager, plays
 * its validate animation, deactivates itself when the animation ends, and tells the manager to
 * validate the selection.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;
using System.Linq;

public class AllSelectedUI : MonoBehaviour
{
    [SerializeField]
    private HeroSelectionManager _selectionManager;
    [SerializeField]
    private TweenEffectsPlayer _tweenEffectOnUI;
    [SerializeField]
    private bool _playAnnouncer = true;
    [SerializeField]
    private LocalizeStringEvent _localizedStringEvent;
    [SerializeField]
    private AudioClip _validateSelectionSound;
    /// <summary>
    /// Owned by this component: created in Awake and disposed in OnDestroy.
    /// </summary>
    private PlayerActions _allPlayerActions;

    private void Awake()
    {
        _selectionManager.OnAllPlayerChose += OnAllPlayerChose;
        _selectionManager.OnAllPlayerChoseCancel += OnAllPlayerChoseCancel;
        _allPlayerActions = new PlayerActions();
        _allPlayerActions.CharacterSelectionMenu.ValidateSelection.performed += OnValidateSelection;
    }

    private void OnDestroy()
    {
        UnregisterCallbacks();
        _allPlayerActions.Dispose();

    }

    private void UnregisterCallbacks()
    {
        // The Unity null check skips unsubscribing when the manager was destroyed first, for
        // example during scene teardown.
        if (_selectionManager)
        {
            _selectionManager.OnAllPlayerChose -= OnAllPlayerChose;
            _selectionManager.OnAllPlayerChoseCancel -= OnAllPlayerChoseCancel;
        }
    }




    private void OnAllPlayerChose()
    {
        _tweenEffectOnUI.PlayEntryAnimation();
        // Pools the devices of every active selection, so any player who has joined can confirm,
        // and devices of players who have not joined are ignored.
        var devices = _selectionManager.GetActiveSelections().SelectMany(s => s.Devices).ToArray();
        _allPlayerActions.devices = devices;
        _allPlayerActions.CharacterSelectionMenu.Enable();
        // Builds the input icon tag and refreshes the localized text at the end of the frame,
        // after the device list has been assigned and the action map enabled above.
        CoroutineUtils.StartCoroutineDoAtTheEndOfFrame(this, () =>
        {
            _localizedStringEvent.StringReference.AddOrSetParameter("input", ControlsCode.GetIconBaliseForAll(_allPlayerActions.CharacterSelectionMenu.ValidateSelection));
            _localizedStringEvent.RefreshString();
        });
        if (_playAnnouncer)
        {
            GlobalSounds.Instance.AnnouncerPlayer.PlayPressStart();
        }
    }

    private void OnAllPlayerChoseCancel()
    {
        _tweenEffectOnUI.PlayHideAnimation();
        _allPlayerActions.CharacterSelectionMenu.Disable();
    }

    private void OnValidateSelection(InputAction.CallbackContext context)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_validateSelectionSound);
        if (_playAnnouncer)
        {
            GlobalSounds.Instance.AnnouncerPlayer.PlayAfterPressStart();
        }
        // Unsubscribes before validating, so a late cancel or choose event cannot replay the show
        // or hide animations while this object is fading out.
        UnregisterCallbacks();
        _tweenEffectOnUI.DoAnimation("Validate", true, () =>
        {
            gameObject.SetActive(false);
        });
        _selectionManager.ValidateSelection();
    }
}
