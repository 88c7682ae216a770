/*
 * An objective room's time limit and its remaining time, which may be null.
 */
namespace ObjectiveRooms
{
    public interface IObjectiveRoomWithTime
    {
        float MaxTime { get; }

        float? TimeLeft { get; }
    }
}
