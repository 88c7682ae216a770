/*
 * Chooses which room panel is shown when heroes stand in several rooms. The first room to register
 * is selected, and later ones wait in a queue in arrival order. When the selected room leaves, the
 * oldest waiting room takes over; a waiting room that leaves is simply dropped from the queue.
 * Every selection change, including to none, is announced through OnRoomSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomUISelecter : MonoBehaviour
{
    [SerializeField, ReadOnlyField] private List<RoomUISelectable> _roomUIContenders = new List<RoomUISelectable>();
    [SerializeField, ReadOnlyField] private RoomUISelectable _selectedRoomUI;

    public event Action<RoomUISelectable> OnRoomSelected;

    private void SelectRoomInfoSetter(RoomUISelectable roomUIInfoSelectable)
    {
        Debug.Log($"Select {roomUIInfoSelectable}");
        _selectedRoomUI = roomUIInfoSelectable;
        _selectedRoomUI.SetSelected(true);
        OnRoomSelected?.Invoke(roomUIInfoSelectable);
    }

    private void UnselectRoomInfoSetter()
    {
        Debug.Log($"Unselect {_selectedRoomUI}");
        _selectedRoomUI.SetSelected(false);
        _selectedRoomUI = null;
        OnRoomSelected?.Invoke(null);
    }

    public void AddAsContender(RoomUISelectable roomUIInfoSelectable)
    {
        Debug.Log($"Add {roomUIInfoSelectable.gameObject.GetFullPath()} as contenter");
        if (!_selectedRoomUI)
        {
            SelectRoomInfoSetter(roomUIInfoSelectable);
        }
        else
        {
            _roomUIContenders.Add(roomUIInfoSelectable);
        }
    }

    public void RemoveAsContender(RoomUISelectable roomUIInfoSelectable)
    {
        Debug.Log($"Remove {roomUIInfoSelectable} as contenter");
        // Example: with A selected and B and C queued, removing A selects B and leaves C queued,
        // while removing C instead leaves A selected.
        if (_selectedRoomUI == roomUIInfoSelectable)
        {
            UnselectRoomInfoSetter();
            if (_roomUIContenders.Any())
            {
                SelectRoomInfoSetter(_roomUIContenders.First());
                _roomUIContenders.RemoveAt(0);
            }
        }
        else
        {
            _roomUIContenders.Remove(roomUIInfoSelectable);
        }
    }

    public void Show()
    {
        if (_selectedRoomUI)
        {
            _selectedRoomUI.Show();
        }
    }

    public void Hide()
    {
        if (_selectedRoomUI)
        {
            _selectedRoomUI.Hide();
        }
    }
}
