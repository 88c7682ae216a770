/*
 * Converts grid directions into unit vectors and rotates them by grid-aligned angles.
 */
using MapGenerator;
using UnityEngine;

public static class DirectionExtension
{
    public static Vector2 GetDirectionVector(this Direction direction)
    {
        switch (direction)
        {
            case Direction.Left:
                return new Vector2(-1, 0);
            case Direction.Right:
                return new Vector2(1, 0);
            case Direction.Up:
                return new Vector2(0, 1);
            case Direction.Down:
                return new Vector2(0, -1);
        }
        throw new NotImplementedEnumException(direction);
    }
    
    public static Vector2Int GetDirectionVectorInt(this Direction direction)
    {
        Vector2 vector = direction.GetDirectionVector();
        return new Vector2Int((int)vector.x, (int)vector.y);
    }
    
    public static Direction GetRotatedDirection(this Direction direction, MapGenerator.GridAllignedAngle gridAllignedAngle)
    {
        // The order Right, Down, Left, Up moves one step clockwise per 90 degrees. For example, Up
        // (index 3) turned by 180 gives (3 + 2) % 4 = 1, which is Down.
        Direction[] directions = new[] {Direction.Right, Direction.Down, Direction.Left, Direction.Up };
        int currentIndex = directions.IndexOf(direction);
        // Dividing by 90 turns the angle into a number of quarter turns, and the cast drops any
        // fraction.
        int indexShift = (int) (gridAllignedAngle.GetAngle() / 90f);
        return directions[(currentIndex + indexShift) % directions.Length];
    }
    
    public static bool IsHorizontal(this Direction direction) => direction == Direction.Left || direction == Direction.Right;

    public static bool IsVertical(this Direction direction) => direction == Direction.Up || direction == Direction.Down;
}
