/*
 * Lets one player cycle through a list of string values on their own devices, using the
 * character-selection action map for next, previous, validate and cancel. SetPossibleValues must
 * run before any next or previous input. Input only reaches the handlers while the map is enabled,
 * which SetFocus(true) does once Initialize has created _playerAction. Every change, validation or
 * cancellation plays a sound and is reported through an event. The index is the selected value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class CosmeticSelecterInput : MonoBehaviour
{
    public int Index => _index;
    [SerializeField] TMP_Text _text;
    [SerializeField] TMP_Text _leftText;
    [SerializeField] TMP_Text _rightText;

    [Header("Sounds")]
    [SerializeField] AudioClip _onChangeSound;
    [SerializeField] AudioClip _onCancelSound;
    [SerializeField] AudioClip _onValidateSound;

    PlayerActions _playerAction;
    bool _isFocus;
    int _index;
    string[] _possibleValues;

    public event Action<CosmeticSelecterInput> OnCanceled;
    public event Action<CosmeticSelecterInput> OnValidated;
    public event Action<CosmeticSelecterInput, int> OnChanged;

    void Awake()
    {
        SetFocus(false);
    }

    void OnDestroy()
    {
        _playerAction?.Dispose();
    }

    /// <summary>
    /// Resets the selection to the first value. The forced update makes the text, sound and
    /// OnChanged fire even when the index was already 0. An empty sequence makes the lookup in
    /// SetIndex fail.
    /// </summary>
    public void SetPossibleValues(IEnumerable<string> possibleValues)
{
        _possibleValues = possibleValues.ToArray();
        SetIndex(0, true);
    }

    /// <summary>
    /// Creates a new PlayerActions on every call. Focus set before this call is not reapplied, so
    /// SetFocus(true) must follow to enable the map.
    /// </summary>
    public void Initialize(InputDevice[] devices)
    {
        _playerAction = new();
        _playerAction.CharacterSelectionMenu.NextCharacter.performed += OnNext;
        _playerAction.CharacterSelectionMenu.PreviousCharacter.performed += OnPrevious;
        _playerAction.CharacterSelectionMenu.ChooseCharacter.performed += OnValidateSelection;
        _playerAction.CharacterSelectionMenu.Cancel.performed += OnCancel;
        _playerAction.devices = devices;
    }

    public void SetDevices(InputDevice[] devices)
    {
        _playerAction.devices = devices;
    }

    public int GetSelectedValue()
    {
        return _index;
    }

    void OnCancel(InputAction.CallbackContext context)
    {
        GlobalSounds.Instance.UISounds.PlayImportantSound(_onCancelSound);
        OnCanceled?.Invoke(this);
    }

    void OnValidateSelection(InputAction.CallbackContext context)
    {
        GlobalSounds.Instance.UISounds.PlayImportantSound(_onValidateSound);
        OnValidated?.Invoke(this);
    }

    /// <summary>
    /// Without forceUpdate, choosing the index that is already selected does nothing: no text
    /// update, sound or event.
    /// </summary>
    void SetIndex(int index, bool forceUpdate = false)
    {
        if (!forceUpdate && _index == index)
        {
            return;
        }

        _index = index;
        _text.text = _possibleValues[_index];

        GlobalSounds.Instance.UISounds.PlayImportantSound(_onChangeSound);

        OnChanged?.Invoke(this, index);
    }

    /// <summary>
    /// The new index is taken with MathUtils.mod against the value count, so stepping stays within
    /// _possibleValues.
    /// </summary>
    void OnPrevious(InputAction.CallbackContext context)
    {
        SetIndex(MathUtils.mod(_index - 1, _possibleValues.Length));
    }

    void OnNext(InputAction.CallbackContext context)
    {
        SetIndex(MathUtils.mod(_index + 1, _possibleValues.Length));
    }

    /// <summary>
    /// Focus toggles both input handling and the visual cue. When focused, the text is italic and
    /// underlined and both side texts are shown. Otherwise the text is only italic and the side
    /// texts are hidden.
    /// </summary>
    public void SetFocus(bool focus)
    {
        _isFocus = focus;

        if (_isFocus)
        {
            _playerAction?.CharacterSelectionMenu.Enable();

            _text.fontStyle = FontStyles.Italic | FontStyles.Underline;
            _leftText.enabled = true;
            _rightText.enabled = true;
        }
        else
        {
            _playerAction?.CharacterSelectionMenu.Disable();

            _text.fontStyle = FontStyles.Italic;
            _leftText.enabled = false;
            _rightText.enabled = false;
        }
    }
}
