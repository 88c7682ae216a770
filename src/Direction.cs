/// <summary>
/// One of the four directions of the level grid. X goes right, Y (world Z) goes up.
/// </summary>
public enum Direction
{
    Left,
    Right,
    Up,
    Down
}
