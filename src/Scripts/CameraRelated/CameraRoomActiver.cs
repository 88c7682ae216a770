/*
 * Keeps active only the rooms in front of the camera. Start hides every room of the current level.
 * Each Update sweeps a box from the camera along its forward, activates each RoomActiver hit, and
 * deactivates those hit last frame but not now.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraRoomActiver : MonoBehaviour
{
    [SerializeField]
    private float _width = 2;

    [SerializeField]
    private float _height = 0.5f;

    [SerializeField]
    private float _distance = 10;

    [SerializeField]
    [ReadOnlyField]
    private List<RoomActiver> _previouslyActivateds = new List<RoomActiver>();

    [SerializeField]
    private bool _debugDisplay;

    void Start()
    {
        foreach (var roomActiver in Globals.Instance.CurrentLevel.GetComponentsInChildren<RoomActiver>())
            roomActiver.SetRoomActive(false);
    }

    void Update()
    {
        var c = Camera.main;

        int layerMask = Globals.RoomActiverMask;

        var position = c.transform.position;
        var direction = c.transform.forward;
        var rotation = c.transform.rotation;
        // BoxCastAll takes half extents, so the box is twice _width by twice _height, with zero
        // depth.
        var size = new Vector3(_width, _height);

        var results = Physics.BoxCastAll(position, size, direction, rotation, _distance, layerMask, QueryTriggerInteraction.Collide);

        if (_debugDisplay)
            ExtDebug.DrawBoxCastBox(position, size, rotation, direction, _distance, Color.green);

        var roomActivers = new List<RoomActiver>();

        foreach (var registred in results)
        {
            if (registred.collider.TryGetComponent<RoomActiver>(out var b))
            {
                b.SetRoomActive(true);
                roomActivers.Add(b);
                _previouslyActivateds.Remove(b);
            }
        }

        // Current hits were removed from the old list above, so it now holds only rooms that left
        // view; e.g. old {A,B} with hits {B,C} hides A.
        foreach (var clean in _previouslyActivateds)
            clean.SetRoomActive(false);

        _previouslyActivateds = roomActivers;
    }
}
