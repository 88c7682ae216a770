/*
 * Makes its Button push the configured submenu onto the IntroMenuHandler, hiding the current one.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class IntroPushMenuButton : MonoBehaviour
{
    [SerializeField]
    private IntroMenuHandler _introMenuHandler;

    [SerializeField]
    private IntroSubMenu _subMenu;
    
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => { _introMenuHandler.PushSubMenu(_subMenu); });
    }
}
