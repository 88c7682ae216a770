namespace MapGenerator
{
    /// <summary>
    /// A rotation that keeps a room alligned with the level grid.
    /// </summary>
    public enum GridAllignedAngle
    {
        Zero,
        Quarter,
        Half,
        ThreeQuarter
    }
}
