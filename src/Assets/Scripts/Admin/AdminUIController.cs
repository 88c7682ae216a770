/*
 * Binds the admin input actions. One action toggles the admin panel, only in the editor or debug
 * builds, and pauses time while the panel is open. The other cycles the camera follower's
 * projection.
 */
using Modifiers;
using UnityEngine;
using UnityEngine.InputSystem;

public class AdminUIController : MonoBehaviour
{
    PlayerActions _playerAction;

    [SerializeField] private GameObject _adminPanel;

    private void Start()
    {
        _playerAction = new PlayerActions();
        _playerAction.AdminUIAction.ShowDebugWindow.performed += ShowAdminPanel;
        _playerAction.AdminUIAction.ChangeCameraProjection.performed += (_) => FindObjectOfType<CameraHeroesFollower>().SetNextProjectionType();
        _playerAction.AdminUIAction.Enable();
        _adminPanel.SetActive(false);
    }

    private void OnDestroy()
    {
        // Null-conditional because Start, which creates the actions, may not have run before
        // destruction.
        _playerAction?.Dispose();
    }

    private void ShowAdminPanel(InputAction.CallbackContext obj)
    {
        if(!Application.isEditor && !Debug.isDebugBuild)
        {
            Debug.LogWarning("No admin UI outside of editor.");
            return;
        }
        bool show = !_adminPanel.activeSelf;
        _adminPanel.SetActive(show);
        // Opening adds a time modifier of 0 under the "AdminUI" key, and closing removes every
        // modifier with that key.
        if (show)
            Globals.Instance.TimeScaler.TimeModifiers.AddSet(0f, "AdminUI");
        else
            Globals.Instance.TimeScaler.TimeModifiers.RemoveAll("AdminUI");
    }
}
