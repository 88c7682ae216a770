/*
 * Wraps a room under an activator object whose solid box collider, copied from the room's, sits on
 * the room-activer layer for the camera cast. Toggling the room leaves the activator and its
 * collider active.
 */
using UnityEngine;

public class RoomActiver : MonoBehaviour
{
    [SerializeField]
    private GameObject _roomChild;

    [SerializeField]
    public int TakePriority;

    public GameObject RoomChild => _roomChild;

    private void Awake()
    {
        if (_roomChild)
            SetAsRoomChild(_roomChild);
    }

    private void Start()
    {
        gameObject.name = _roomChild.name + " [Activer]";
    }

    public void SetRoomActive(bool active) => _roomChild.gameObject.SetActive(active);

    public void SetAsRoomChild(GameObject roomChild)
    {
        _roomChild = roomChild;

        gameObject.layer = Globals.RoomActiverLayer;

        // Matching the pose before reparenting leaves the room with no local offset or turn, so
        // the copied center and size line up; the room needs a BoxCollider.
        transform.position = roomChild.transform.position;
        transform.rotation = roomChild.transform.rotation;
        roomChild.transform.SetParent(transform, true);

        var ourCollider = gameObject.AddComponent<BoxCollider>();

        var otherCollider = roomChild.GetComponent<BoxCollider>();
        ourCollider.center = otherCollider.center;
        ourCollider.size = otherCollider.size;
        ourCollider.isTrigger = false;
    }
}
