/*
 * In Awake, forces the assigned room entry into the configured state. Open calls Open, and any
 * other state calls Close, both with two true arguments.
 */
using UnityEngine;

public class OpenDoorAtAwake : MonoBehaviour
{
    [SerializeField]
    private MapGenerator.RoomEntry.State _doorState = MapGenerator.RoomEntry.State.Open;
    [SerializeField]
    private MapGenerator.RoomEntry _roomEntry;

    private void Awake()
    {
        if (_doorState == MapGenerator.RoomEntry.State.Open)
        {
            _roomEntry.Open(true, true);
        }
        else
        {
            _roomEntry.Close(true, true);
        }
    }
}
