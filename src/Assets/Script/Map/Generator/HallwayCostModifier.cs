/// <summary>
/// How the hallway path search prices the empty cells it goes through.
/// </summary>
public enum HallwayCostModifier
{
    /// <summary>
    /// Plain cost: hallways go straight for their target, so they look diagonal.
    /// </summary>
    Diagonal,
    /// <summary>
    /// A small random noise is added to the cost of each empty cell.
    /// </summary>
    Random,
    MinimizeTurns
}
