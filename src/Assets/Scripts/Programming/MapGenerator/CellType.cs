namespace MapGenerator
{
    /// <summary>
    /// What occupies a cell of the level map.
    /// </summary>
    public enum CellType
    {
        None,
        Room,
        Hallway,
        ExtraRoom,
        HiddenRoom,
        ExtraRoomHallway,
        SmallRoomHallway
    }
}
