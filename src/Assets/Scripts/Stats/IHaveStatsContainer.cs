/*
 * Joins both sides into one read-write StatsContainer property; the new property hides both
 * inherited ones.
 */
namespace Stats
{
    public interface IHaveStatsContainer : IGetableStatsContainer, ISetableStatsContainer
    {
        new StatsContainer StatsContainer { get; set; }
    }
}
