/*
 * Classification predicates that tell whether a CellType counts as a room, a hallway, empty, or
 * empty-or-hidden. Each switch ends in a default returning false, so any CellType value not listed
 * counts as none of these.
 */
using UnityEngine;

namespace MapGenerator
{
    public static class CellTypeExtension
    {
        /// <summary>
        /// Only Room and ExtraRoom count; HiddenRoom is not a room here.
        /// </summary>
        public static bool IsRoom(this CellType cellType)
        {
            switch (cellType)
            {
                case CellType.Room:
                case CellType.ExtraRoom:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the three hallway kinds only: Hallway, ExtraRoomHallway and SmallRoomHallway.
        /// </summary>
        public static bool IsHallway(this CellType cellType)
        {
            switch (cellType)
            {
                case CellType.None:
                    return false;
                case CellType.Room:
                    return false;
                case CellType.Hallway:
                    return true;
                case CellType.ExtraRoom:
                    return false;
                case CellType.HiddenRoom:
                    return false;
                case CellType.ExtraRoomHallway:
                    return true;
                case CellType.SmallRoomHallway:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for None alone, the same answer as a direct comparison with CellType.None.
        /// </summary>
        public static bool IsNone(this CellType cellType)
        {
            switch (cellType)
            {
                case CellType.None:
                    return true;
                case CellType.Room:
                    return false;
                case CellType.Hallway:
                    return false;
                case CellType.ExtraRoom:
                    return false;
                case CellType.HiddenRoom:
                    return false;
                case CellType.ExtraRoomHallway:
                    return false;
                case CellType.SmallRoomHallway:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for None and HiddenRoom only; every other type, including unlisted values, is
        /// false.
        /// </summary>
        public static bool IsNoneOrHiddenRoom(this CellType cellType)
        {
            switch (cellType)
            {
                case CellType.None:
                    return true;
                case CellType.Room:
                    return false;
                case CellType.Hallway:
                    return false;
                case CellType.ExtraRoom:
                    return false;
                case CellType.HiddenRoom:
                    return true;
                case CellType.ExtraRoomHallway:
                    return false;
                case CellType.SmallRoomHallway:
                    return false;
                default:
                    return false;
            }
        }
    }
}
