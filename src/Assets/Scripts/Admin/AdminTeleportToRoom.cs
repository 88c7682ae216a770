/*
 * Admin dropdown that lists every RoomInfo in the scene, inactive ones included, and teleports all
 * living heroes to the chosen room.
 */
using System.Linq;
using MapGenerator;
using UnityEngine;
using TMPro;

public class AdminTeleportToRoom : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown _dropdown;
    private RoomInfo[] _roomInfos;

    private void Start()
    {
        _dropdown.onValueChanged.AddListener(OnRoomSelected);
    }

    private void OnDestroy()
    {
        _dropdown.onValueChanged.RemoveListener(OnRoomSelected);
    }

    private void OnRoomSelected(int index)
    {
        // Index 0 is the blank option inserted by FillDropdown, so option 3, for example, maps to
        // _roomInfos[2].
        if (index == 0)
            return;
        RoomInfo roomInfo = _roomInfos[index - 1];
        Debug.Log("Admin teleport to " + roomInfo.name);
        foreach (Hero hero in Globals.Instance.GetAliveHeroes())
        {
            hero.TeleportTo(roomInfo);
        }

        // Returning to the blank option lets the same room be picked again. This change calls the
        // handler with 0, which the guard above ignores.
        _dropdown.value = 0;
    }

    private void FillDropdown()
    {
        _roomInfos = FindObjectsOfType<RoomInfo>(true);
        _dropdown.ClearOptions();
        _dropdown.options = _roomInfos.Select(r => new TMP_Dropdown.OptionData(r.name)).ToList();
        _dropdown.options.Insert(0, new TMP_Dropdown.OptionData(""));
        _dropdown.value = 0;
    }

    private void OnEnable()
    {
        FillDropdown();
    }
}
