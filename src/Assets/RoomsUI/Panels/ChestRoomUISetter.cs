/*
 * Sets the chest room's title on the shared room UI in Awake and hands that UI to each player info
 * setter, so their tooltip handlers have a target.
 */
using UnityEngine;
using UnityEngine.Localization;

public class ChestRoomUISetter : MonoBehaviour
{
    [SerializeField] private LocalizedString _title;
    [SerializeField] private DefaultRoomUI _roomUI;
    [SerializeField] private AmeliorationChestPlayerInfoSetter[] _ameliorationChestPlayerInfoSetters;

    protected void Awake()
    {
        _roomUI.SetTitle(_title);

        foreach (AmeliorationChestPlayerInfoSetter ameliorationChestPlayerInfoSetter in _ameliorationChestPlayerInfoSetters)
        {
            ameliorationChestPlayerInfoSetter.SetRoomUI(_roomUI);
        }
    }
}
