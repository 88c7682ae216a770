using UnityEngine;

namespace Graphs
{
    /// <summary>
    /// A point of a graph. Two vertices are the same when they stand at the same position.
    /// </summary>
    public class Vertex
    {
        public Vector2 Position { get; }

        public Vertex(Vector2 position)
        {
            Position = position;
        }

        public override bool Equals(object obj)
        {
            return obj is Vertex other && Position.x == other.Position.x && Position.y == other.Position.y;
        }

        public override int GetHashCode()
        {
            // Built from the coordinates only so that it doesn't change from one run to another.
            return Position.x.GetHashCode() ^ (Position.y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return $"({Position.x}, {Position.y})";
        }
    }
}
