using UnityEngine;

namespace Graphs
{
    /// <summary>
    /// A vertex carrying the item it stands for (e.g. the room whose center it is).
    /// </summary>
    public class Vertex<T> : Vertex
    {
        public T Item { get; }

        public Vertex(Vector2 position, T item) : base(position)
        {
            Item = item;
        }
    }
}
