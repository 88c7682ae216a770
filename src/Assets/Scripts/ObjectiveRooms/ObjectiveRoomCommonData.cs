/*
 * Holds the scene references an objective room relies on, such as the floor button, chests, leaver
 * detector, intro text, activers, drop and UI, and exposes them read-only to ObjectiveRoom. It
 * also remembers the floor button's position, so callers still get a position after the button
 * itself is destroyed.
 */
using TMPro;
using UnityEngine;

namespace ObjectiveRooms
{
    public class ObjectiveRoomCommonData : MonoBehaviour
    {
        [SerializeField] protected FloorButton _floorButton;
        [SerializeField] public MeshSplitter FloorButtonMeshSplitter;
        [SerializeField] private AmeliorationChest[] _chests;
        [SerializeField] private Transform _chestsParent;
        [SerializeField] private HeroDetector _roomLeaverDetector;
        [SerializeField] private TMP_Text _introText;
        [SerializeField] private GameObjectsActiver _startAnimationActiver;
        [SerializeField] private DropOnDeath _dropOnDeath;
        [SerializeField] private ObjectiveRoomUISetter _objectiveRoomUI;
        private Vector3 _floorButtonPosition;

        public FloorButton FloorButton => _floorButton;
        public AmeliorationChest[] Chests => _chests;
        public Transform ChestsParent => _chestsParent;
        public HeroDetector RoomLeaverDetector => _roomLeaverDetector;
        public TMP_Text IntroText => _introText;
        public GameObjectsActiver StartAnimationActiver => _startAnimationActiver;

        public DropOnDeath DropOnDeath => _dropOnDeath;

        public ObjectiveRoomUISetter ObjectiveRoomUI => _objectiveRoomUI;

        public void SetupObjectiveRoom(ObjectiveRoom objectiveRoom)
        {
            // Hands the room to its UI setter; ObjectiveRoom calls this from its own Awake.
            _objectiveRoomUI.SetObjectiveRoom(objectiveRoom);
        }

        private void Awake()
        {
            _floorButtonPosition = FloorButton.transform.position;
        }

        public Vector3 GetFloorButtonPosition()
        {
            // The cache is refreshed while the button exists; once Unity reports the button
            // destroyed, the last known position is returned.
            if (FloorButton)
            {
                _floorButtonPosition = FloorButton.transform.position;
            }
            return _floorButtonPosition;
        }
    }
}
