/*
 * Plays one UI sound whenever the slider is hovered by the pointer or selected through navigation.
 * It subscribes to both events of the required UIEventsStates component in Awake, and both events
 * play the same clip.
 */
using Coffee.UIEffects;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(UIEventsStates))]
public class SliderEffectOnActive : MonoBehaviour
{
    private UIEventsStates _uiEventsState;

    [SerializeField]
    private AudioClip _soundOnActive;

    private void Awake()
    {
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
}
