/*
 * The write-only side of a stats container holder, without a getter.
 */
namespace Stats
{
    public interface ISetableStatsContainer
    {
        StatsContainer StatsContainer { set; }
    }
}
