/*
 * Plays UI sounds for a dropdown: the active sound when it is selected or entered by the pointer,
 * and the change sound whenever its value changes. The select and pointer-enter events come from
 * UIEventsStates on the same object, which RequireComponent ensures is present.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Dropdown))]
[RequireComponent(typeof(UIEventsStates))]
public class DropdownEffectOnActive : MonoBehaviour
{
    TMP_Dropdown _dropdown;
    UIEventsStates _uiEventsState;

    [SerializeField] AudioClip _soundOnActive = default;
    [SerializeField] AudioClip _soundOnChange = default;

    void Awake()
    {
        _dropdown = GetComponent<TMP_Dropdown>();

        _dropdown.onValueChanged.AddListener(OnValueChanged);

        _uiEventsState = GetComponent<UIEventsStates>();
        _uiEventsState.OnPointerEnter += OnPointerEnter;
        _uiEventsState.OnSelect += OnSelect;
    }

    void OnSelect(UIEventsStates states)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnActive);
    }

    void OnPointerEnter(UIEventsStates states)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnActive);
    }

    void OnValueChanged(int arg0)
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnChange);
    }
}
