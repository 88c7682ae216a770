using System;
using System.Collections.Generic;
using UnityEngine;

namespace MapGenerator
{
    /// <summary>
    /// A fixed size 2D grid of values indexed by integer positions. The offset is added to a position to obtain its cell, so the grid covers the positions from -offset to size - offset (excluded).
    /// </summary>
    [Serializable]
    public class Grid2D<T>
    {
        [SerializeField] private T[] _data;
        [SerializeField] private Vector2Int _size;
        [SerializeField] private Vector2Int _offset;

        public Grid2D(Vector2Int size, Vector2Int offset)
        {
            _size = size;
            _offset = offset;
            _data = new T[size.x * size.y];
        }

        public T this[Vector2Int pos]
        {
            get => _data[GetIndex(pos)];
            set => _data[GetIndex(pos)] = value;
        }

        public bool InBounds(Vector2Int pos)
        {
            int x = pos.x + _offset.x;
            int y = pos.y + _offset.y;
            return x >= 0 && x < _size.x && y >= 0 && y < _size.y;
        }

        public void FillWithValue(T value)
        {
            for (int i = 0; i < _data.Length; i++)
            {
                _data[i] = value;
            }
        }

        /// <summary>
        /// Gets every value with its position, row by row.
        /// </summary>
        public IEnumerable<(T, Vector2Int)> GetAllWithIndex()
        {
            for (int y = 0; y < _size.y; y++)
            {
                for (int x = 0; x < _size.x; x++)
                {
                    yield return (_data[x + y * _size.x], new Vector2Int(x - _offset.x, y - _offset.y));
                }
            }
        }

        private int GetIndex(Vector2Int pos)
        {
            if (!InBounds(pos))
            {
                throw new IndexOutOfRangeException($"Position {pos} is outside the grid (size: {_size}, offset: {_offset}).");
            }

            return (pos.x + _offset.x) + (pos.y + _offset.y) * _size.x;
        }
    }
}
