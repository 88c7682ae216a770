/*
 * Admin dropdown that lists every hidden room, inactive ones included, and teleports all living
 * heroes just inside the chosen room's entry. The list is rebuilt on each enable. Option 0 is a
 * blank entry, so option n maps to _hiddenRooms[n - 1].
 */
using System.Linq;
using MapGenerator;
using TMPro;
using UnityEngine;

public class AdminTeleportToHiddenRoom : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown _dropdown;
    private HiddenRoom[] _hiddenRooms;

    private void Start()
    {
        _dropdown.onValueChanged.AddListener(OnHiddenRoomSelected);
    }

    private void OnDestroy()
    {
        _dropdown.onValueChanged.RemoveListener(OnHiddenRoomSelected);
    }

    private void OnEnable()
    {
        FillDropdown();
    }

    private void FillDropdown()
    {
        _hiddenRooms = FindObjectsOfType<HiddenRoom>(true);
        _dropdown.ClearOptions();
        _dropdown.options = _hiddenRooms
            .Select(r => new TMP_Dropdown.OptionData(r.GetComponentInParent<RoomInfo>(true).name + "/" + r.name))
            .ToList();
        _dropdown.options.Insert(0, new TMP_Dropdown.OptionData(""));
        // OnEnable runs before Start, so on the first enable no listener is attached yet when the
        // value is reset here.
        _dropdown.value = 0;
    }

    private void OnHiddenRoomSelected(int index)
    {
        if (index == 0)
            return;
        HiddenRoom room = _hiddenRooms[index - 1];
        // Half a unit past the entry's centre along its forward axis.
        Vector3 positionAfterEntry = room.RoomEntry.GetRealWorldCenterPosition() + room.RoomEntry.transform.forward * 0.5f;
        foreach (Hero hero in Globals.Instance.GetAliveHeroes())
        {
            hero.TeleportTo(positionAfterEntry);
        }
    }
}
