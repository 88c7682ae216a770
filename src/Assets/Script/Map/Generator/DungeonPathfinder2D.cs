using System;
using System.Collections.Generic;
using MapGenerator;
using UnityEngine;

/// <summary>
/// A* path search on the level grid, moving one cell at a time in the four directions. The price of each step is given by a cost function.
/// </summary>
public class DungeonPathfinder2D
{
    /// <summary>
    /// A cell of the grid as seen by the path search.
    /// </summary>
    public class Node
    {
        public Vector2Int Position { get; }

        internal Node Previous;
        internal float Cost;
        internal bool Closed;

        public Node(Vector2Int position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// The price of a step to a cell, and whether the step can be taken at all.
    /// </summary>
    public struct PathCost
    {
        public bool traversable;
        public float cost;
    }

    private static readonly Vector2Int[] Neighbours =
    {
        new Vector2Int(1, 0),
        new Vector2Int(-1, 0),
        new Vector2Int(0, 1),
        new Vector2Int(0, -1)
    };

    private readonly Grid2D<Node> _grid;
    private readonly Vector2Int _size;

    public DungeonPathfinder2D(Vector2Int size)
    {
        _size = size;
        _grid = new Grid2D<Node>(size, Vector2Int.zero);
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                Vector2Int position = new Vector2Int(x, y);
                _grid[position] = new Node(position);
            }
        }
    }

    /// <summary>
    /// Finds the cheapest path from start to end.
    /// The cost function is called with (from, to, start, end) for each step considered; its cost is expected to be at least 1 per step,
    /// which the search uses to estimate the remaining cost with the Manhattan distance to end.
    /// </summary>
    /// <returns>The cells of the path from start to end, both included, or null if end can't be reached.</returns>
    public List<Vector2Int> FindPath(Vector2Int start, Vector2Int end,
        Func<Node, Node, Vector2Int, Vector2Int, PathCost> costFunction)
    {
        if (!_grid.InBounds(start) || !_grid.InBounds(end))
        {
            return null;
        }

        ResetNodes();

        // Ties on the estimated total are broken by insertion order so that the search is deterministic.
        PriorityQueue<Node, (float, long)> open = new PriorityQueue<Node, (float, long)>();
        long insertionIndex = 0;

        Node startNode = _grid[start];
        startNode.Cost = 0;
        open.Enqueue(startNode, (Heuristic(start, end), insertionIndex++));

        while (open.TryDequeue(out Node node, out _))
        {
            if (node.Closed)
            {
                // Already reached with a lower cost.
                continue;
            }

            node.Closed = true;

            if (node.Position == end)
            {
                return ReconstructPath(node);
            }

            foreach (Vector2Int offset in Neighbours)
            {
                Vector2Int neighbourPosition = node.Position + offset;
                if (!_grid.InBounds(neighbourPosition))
                {
                    continue;
                }

                Node neighbour = _grid[neighbourPosition];
                if (neighbour.Closed)
                {
                    continue;
                }

                PathCost pathCost = costFunction(node, neighbour, start, end);
                if (!pathCost.traversable)
                {
                    continue;
                }

                float newCost = node.Cost + pathCost.cost;
                if (newCost < neighbour.Cost)
                {
                    neighbour.Previous = node;
                    neighbour.Cost = newCost;
                    open.Enqueue(neighbour, (newCost + Heuristic(neighbourPosition, end), insertionIndex++));
                }
            }
        }

        return null;
    }

    private static float Heuristic(Vector2Int position, Vector2Int end)
    {
        return Mathf.Abs(position.x - end.x) + Mathf.Abs(position.y - end.y);
    }

    private void ResetNodes()
    {
        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                Node node = _grid[new Vector2Int(x, y)];
                node.Previous = null;
                node.Cost = float.PositiveInfinity;
                node.Closed = false;
            }
        }
    }

    private static List<Vector2Int> ReconstructPath(Node end)
    {
        List<Vector2Int> path = new List<Vector2Int>();
        for (Node node = end; node != null; node = node.Previous)
        {
            path.Add(node.Position);
        }

        path.Reverse();
        return path;
    }
}
