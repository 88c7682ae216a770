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
}
