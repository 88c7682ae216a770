/*
 * Keeps the cursor confined to the game window while the window has focus and time is not paused.
 * It stays only when at least one hero plays with keyboard and mouse, and otherwise removes
 * itself. Changes in focus and time scale both lead to one recomputation in UpdateMouseState.
 */
using System.Linq;
using UnityEngine;

public class GameMouseConfiner : MonoBehaviour
{
    private bool _hasFocus;
    private void OnEnable()
    {
        // Without Globals or its time scaler, there is nothing to subscribe to, so the component
        // is destroyed.
        if(!Globals.Instance || !Globals.Instance.TimeScaler)
        {
            Debug.LogError("No Globals instance or no time scaler => detroy");
            // Passing a component resolves to the Object overload of Destroy, so no factory
            // destroy events are raised.
            GameObjectFactory.Destroy(this);
            return;
        }

        if (!Globals.Instance.GetAllHeroes().Any((h) => h.PlayerInputHandler.InputDeviceKind == InputDeviceKind.KeyboardMouse))
        {
            Debug.Log("No hero is using mouse so no need to confine. Destroying myself");
            GameObjectFactory.Destroy(this);
            return;
        }

        // A time scale change triggers a recompute, so setting the scale to 0 for a pause frees
        // the cursor.
        Globals.Instance.TimeScaler.OnTimeScaleChange += OnTimeScaleChange;

        _hasFocus = true;
        UpdateMouseState();
    }

    private void OnDisable()
    {
        if (Globals.Instance && Globals.Instance.TimeScaler)
        {
            Globals.Instance.TimeScaler.OnTimeScaleChange -= OnTimeScaleChange;
        }
        // The cursor is always unlocked when this component stops.
        Cursor.lockState = CursorLockMode.None;
    }

    private void OnTimeScaleChange(float obj)
    {
        UpdateMouseState();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        _hasFocus = hasFocus;
        UpdateMouseState();
    }

    private void UpdateMouseState()
    {
        // With focus and a time scale of 1 the result is Confined. With a time scale of 0, or
        // after losing focus, it is None.
        var lockState = (_hasFocus && Time.timeScale !=0) ? CursorLockMode.Confined : CursorLockMode.None;

        if (lockState != Cursor.lockState)
        {
            Debug.Log($"Set mouse lock to {lockState}");
            // In the editor the cursor state is never changed. It keeps differing from the
            // computed state, so the log line repeats on each update.
            if (!Application.isEditor)
            {
                Cursor.lockState = lockState;
            }
        }
    }
}
