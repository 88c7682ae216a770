/*
 * Welcome screen that enables the scene loader on wake. While enabled, it shows the start input's
 * icon in the localized text and activates the loaded scene when that input is performed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;


public class WelcomeMenuUI : MonoBehaviour
{
    [SerializeField] private InputActionReference _startAction;
    [SerializeField] private SceneLoader _sceneLoader;
    [SerializeField] private LocalizeStringEvent _localizedStringEvent;
    private PlayerInputReferenceActionFinder _actionFinder;

    private void Awake()
    {

        Debug.Log("WelcomeMenu - Preloading " + _sceneLoader.gameObject.name + "...");
        _sceneLoader.gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // A new finder is made on each enable and disposed in OnDisable, so the two calls must
        // stay paired.
        _actionFinder = new();
        InputAction action = _actionFinder.FindAction(_startAction, true);
        action.performed += OnActionPerformed;
        string coloredIcon;
        coloredIcon = ControlsCode.GetIconBaliseForAll(action, false, true);
        _localizedStringEvent.StringReference.AddOrSetParameter("input", coloredIcon);
        this.StartCoroutineDoAfterXSec(0.1f, () => //Just to avoid overlaping sounds
        {
            GlobalSounds.Instance.AnnouncerPlayer.PlayGunAndDraguns();
        });
    }
    private void OnDisable()
    {
        _actionFinder.Dispose();
    }

    private void OnActionPerformed(InputAction.CallbackContext context)
    {
        _sceneLoader.ActivateScene();
    }
}
