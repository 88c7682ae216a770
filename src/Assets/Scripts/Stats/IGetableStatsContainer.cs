/*
 * The read side of a stats container holder; ISetableStatsContainer is the write side.
 */
namespace Stats
{
    public interface IGetableStatsContainer
    {
        StatsContainer StatsContainer { get; }
    }
}
