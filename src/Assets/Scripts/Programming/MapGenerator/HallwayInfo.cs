/*
 * Holds references to one hallway tile's ground, four walls and four corner linkers, assigned on
 * the component. It maps a Direction to the wall on that side or to the two linkers at that side's
 * corners, and can destroy those linkers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MapGenerator
{
    public class HallwayInfo : MonoBehaviour
    {
        public GameObject Ground;
        public GameObject UpWall;
        public GameObject LeftWall;
        public GameObject RightWall;
        public GameObject DownWall;

        /// <summary>
        /// Each corner linker belongs to two sides: LinkerUpRight, for example, is returned for
        /// both Up and Right.
        /// </summary>
        public GameObject LinkerUpLeft;
        public GameObject LinkerUpRight;
        public GameObject LinkerDownRight;
        public GameObject LinkerDownLeft;

        public GameObject GetWallOnDirection(Direction d)
        {
            switch (d)
            {
                case Direction.Right:
                    return RightWall;
                case Direction.Up:
                    return UpWall;
                case Direction.Left:
                    return LeftWall;
                case Direction.Down:
                    return DownWall;
                default:
                    throw new NotImplementedEnumException(d);
            }
        }

        /// <summary>
        /// As an iterator, nothing runs until the sequence is read, so an unknown direction throws
        /// only at enumeration. A null field is yielded as it is.
        /// </summary>
        public IEnumerable<GameObject> GetLinkersInDirection(Direction d)
        {
            switch (d)
            {
                case Direction.Right:
                    yield return LinkerDownRight;
                    yield return LinkerUpRight;
                    break;
                case Direction.Up:
                    yield return LinkerUpRight;
                    yield return LinkerUpLeft;
                    break;
                case Direction.Left:
                    yield return LinkerDownLeft;
                    yield return LinkerUpLeft;
                    break;
                case Direction.Down:
                    yield return LinkerDownRight;
                    yield return LinkerDownLeft;
                    break;
                default:
                    throw new NotImplementedEnumException(d);
            }
        }

        /// <summary>
        /// Destroys each linker through GameObjectFactory with zero delay, passing immediately
        /// through unchanged.
        /// </summary>
        public void DestroyLinkersInDirection(Direction d, bool immediately = false)
        {
            var linkers = GetLinkersInDirection(d);

            foreach (var linker in linkers)
            {
                GameObjectFactory.Destroy(linker, 0, immediately);
            }
        }
    }
}
