/*
 * Switches the main camera to perspective while this is enabled and back to orthographic when
 * disabled.
 */
using UnityEngine;

public class SwitchCameraProjectionKind : MonoBehaviour
{
    private void OnEnable()
    {
        Camera.main.orthographic = false;
    }

    private void OnDisable()
    {
        // The main camera may already be gone, for example during teardown.
        if (Camera.main)
            Camera.main.orthographic = true;
    }
}
