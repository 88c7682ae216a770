// Stand-in for UnityEngine.EventSystems.AxisEventData and MoveDirection (Unity UI): the data of a navigation move.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; } = MoveDirection.None;
    }
}
