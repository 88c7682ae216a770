/*
 * Wires a button so that clicking it opens the Steam overlay's friends dialog.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class RemovePlayTogetherButton : MonoBehaviour
{
    [SerializeField] private Button _button;

    private void Awake()
    {
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        SteamFriends.OpenOverlay("friends");
    }
}
