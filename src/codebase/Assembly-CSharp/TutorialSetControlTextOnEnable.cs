/*
 * Each time it is enabled, fills a localized hint with the current binding text for each named
 * control. Any configured parameter setters then add their own values, and the text is handed to
 * the control help panel. The abstract setter class is where those extra values plug in.
 */
using AYellowpaper.SerializedCollections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

[System.Serializable]
public abstract class TutorialSetControlTextParameter
{
    public abstract void SetParameter(LocalizedString localizedString);
}

public class TutorialSetControlTextOnEnable : MonoBehaviour
{
    [SerializeField]
    private TutorialControlHelp _tutorialControlHelp;
    [SerializeField]
    private LocalizedString _text;
    [SerializeField]
    private SerializedDictionary<string, PlayerInputHandler.InputActionType> _controls;
    [SerializeReference, Subclass(IsList = true)]
    private List<TutorialSetControlTextParameter> _setParameters;

    private void OnEnable()
    {
        // Each key is the parameter name set in the localized text.
        foreach (var control in _controls)
        {
            var str = Globals.Instance.GetControlString(control.Value);
            _text.AddOrSetParameter(control.Key, str);
        }
        if (_setParameters != null)
        {
            foreach (var setParamater in _setParameters)
            {
                setParamater.SetParameter(_text);
            }
        }
        _tutorialControlHelp.SetText(_text);
    }
}
