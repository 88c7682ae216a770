/*
 * Makes its Button pop the current submenu of the given IntroMenuHandler.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class IntroPopMenuButton : MonoBehaviour
{
    [SerializeField]
    private IntroMenuHandler _introMenuHandler;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => { _introMenuHandler.PopMenu(); });
    }
}
