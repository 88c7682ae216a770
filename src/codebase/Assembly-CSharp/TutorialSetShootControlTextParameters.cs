/*
 * Sets a parameter to controller-specific text when any hero isn't using the mouse. When all
 * heroes are using the mouse, it sets the parameter to null.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

public class TutorialSetShootControlTextParameters : TutorialSetControlTextParameter
{
    [SerializeField]
    private string _key;
    [SerializeField]
    private LocalizedString _controllerSpecificText;

    public override void SetParameter(LocalizedString localizedString)
    {
        localizedString.AddOrSetParameter(_key, Globals.Instance.GetAllHeroes().Any(p=>!p.PlayerInputHandler.IsUsingMouse) ? _controllerSpecificText : null);
    }
}
