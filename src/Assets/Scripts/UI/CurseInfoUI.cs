/*
 * Shows one curse's icon and localized name. Initialize makes it invisible through the CanvasGroup
 * alpha, and it stays invisible until Display plays the "display" tween.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CurseInfoUI : MonoBehaviour
{
    [SerializeField] Image _image;
    [SerializeField] TMP_Text _nameText;

    public void Initialize(Curse curse)
    {
        _image.sprite = curse.Icon;
        _nameText.SetLocalizedString(curse.Name);

        GetComponent<CanvasGroup>().alpha = 0f;
    }

    public void Display()
    {
        GetComponent<TweenEffectsPlayer>().DoAnimation("display");
        GetComponent<CanvasGroup>().alpha = 1f;
    }
}
