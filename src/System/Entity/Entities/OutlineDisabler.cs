/*
 * Switches off the Outliner on the main camera while this component is enabled, and back on when
 * it is disabled.
 */
using EPOOutline;
using UnityEngine;

public class OutlineDisabler : MonoBehaviour
{
    private void OnEnable()
    {
        Camera.main.GetComponent<Outliner>().enabled = false;
    }

    private void OnDisable()
    {
        Camera.main.GetComponent<Outliner>().enabled = true;
    }
}
