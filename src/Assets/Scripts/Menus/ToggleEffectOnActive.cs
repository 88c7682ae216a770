/*
 * Plays UI sounds for a toggle: one clip when it is hovered or selected, and another whenever its
 * value changes. Listeners are attached in Awake to the Toggle and UIEventsStates components that
 * the attributes require on the same object.
 */
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(UIEventsStates))]
public class ToggleEffectOnActive : MonoBehaviour
{
    private Toggle _toggle;
    private UIEventsStates _uiEventsState;

    [SerializeField]
    private AudioClip _soundOnActive;
    [SerializeField]
    private AudioClip _soundOnChange;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(OnValueChanged);

        _uiEventsState = GetComponent<UIEventsStates>();
        _uiEventsState.OnPointerEnter += OnPointerEnter;
        _uiEventsState.OnSelect += OnSelect;
    }

    private void OnSelect(UIEventsStates states)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnActive);
    }

    private void OnPointerEnter(UIEventsStates states)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnActive);
    }

    /// <summary>
    /// Fires on every value change, including one made from code through isOn.
    /// </summary>
    private void OnValueChanged(bool arg0)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnChange);
    }
}
