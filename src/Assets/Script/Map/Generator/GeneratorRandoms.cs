using Random = System.Random;

/// <summary>
/// The randoms of one level generation, all drawn from one seed. The enemies have their own random so that
/// the layout of the level doesn't depend on how many draws the enemies take, and the other way round.
/// </summary>
public class GeneratorRandoms
{
    /// <summary>
    /// The seed the randoms come from. When the given seed is negative, the one that was picked instead.
    /// </summary>
    public int Seed { get; }

    /// <summary>
    /// Random used to lay out the level: rooms, hallways, chests, props, gems.
    /// </summary>
    public Random GenerationRandom { get; }

    /// <summary>
    /// Random used to choose and place the enemies.
    /// </summary>
    public Random EnemiesRandom { get; }

    /// <param name="seed">The seed. A negative seed picks a random one.</param>
    public GeneratorRandoms(int seed)
    {
        Random seedsRandom;
        (seedsRandom, Seed) = RandomUtils.GetRandom(seed);
        GenerationRandom = new Random(seedsRandom.Next());
        EnemiesRandom = new Random(seedsRandom.Next());
    }
}
