/*
 * Writes the application version string into a text label on Awake.
 */
using TMPro;
using UnityEngine;

public class SetVersionInText : MonoBehaviour
{
    [SerializeField] private TMP_Text _versionText;

    private void Awake()
    {
        _versionText.text = Application.version;
    }
}
