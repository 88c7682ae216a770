/*
 * Shows a localized control hint in a panel. The background is hidden when the text is empty, and
 * the panel layout is rebuilt at the end of the frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class TutorialControlHelp : MonoBehaviour
{
    [SerializeField] private Transform _panel;
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private TMP_Text _controlHelp;

    public void SetText(LocalizedString text)
    {
        _controlHelp.SetLocalizedString(text);
        _backgroundImage.enabled = !text.IsEmpty();
        // The rebuild waits until the end of the frame, after the new text has been set.
        this.StartCoroutineDoAtTheEndOfFrame(() => LayoutRebuilder.ForceRebuildLayoutImmediate(_panel.ToRectTransform()));
    }

    public LocalizedString GetLocalizedString()
    {
        return _controlHelp.GetLocalizedString();
    }
}
