/*
 * Stores a serializable 2D grid of CellType values for a fixed-size map and answers lookups on it.
 * Point lookups from 2D or world positions return None outside the grid instead of throwing. Two
 * searches walk outward from a cell through in-bounds, non-None neighbours in every Direction. One
 * returns cells whose step distance falls in a range; the other lazily yields cells in rounds of
 * cost accumulated from a caller-supplied cost function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MapGenerator
{
    [Serializable]
    public class Map
    {
        [SerializeField] private Vector2Int _size;
        [SerializeField] private Grid2D<CellType> _grid;

        public Map(Vector2Int size)
        {
            _size = size;
            _grid = new Grid2D<CellType>(_size, Vector2Int.zero);
        }

        public CellType this[Vector2Int pos]
        {
            get => _grid[pos];
            set => _grid[pos] = value;
        }

        public Vector2Int Size => _size;

        public CellType GetCellTypeAtPosition(Vector2 pos)
        {
            var posInt = Vector2Utils.ToVector2Int(pos);
            if (!_grid.InBounds(posInt))
            {
                return CellType.None;
            }
            return _grid[posInt];
        }


        public CellType GetCellTypeAtPosition(Vector3 pos)
        {
            // World positions map through x and z; y is ignored.
            var posInt = Vector3Utils.ToVector2IntXZ(pos);
            if (!_grid.InBounds(posInt))
            {
                return CellType.None;
            }
            return _grid[posInt];
        }


        public CellType GetCellTypeUnderGameObject(GameObject gameObject)
        {
            return GetCellTypeAtPosition(gameObject.transform.position);
        }

        public bool InBounds(Vector2Int v)
        {
            return _grid.InBounds(v);
        }

        public void SetIfInBounds(Vector2Int pos, CellType cellType)
        {
            if (InBounds(pos))
            {
                this[pos] = cellType;
            }
        }

        public Grid2D<CellType> GetGrid()
        {
            return _grid;
        }

        public IEnumerable<Vector2Int> GetCellsOfType(CellType cellType)
        {
            // GetAllWithIndex pairs each cell value with its position; only positions whose value
            // equals cellType are kept, lazily.
            return _grid.GetAllWithIndex().Where(t => t.Item1 == cellType).Select(t => t.Item2);
        }

        /// <summary>
        /// Breadth-first: round i handles cells i steps from position. A cell is kept only when i
        /// &gt; distanceMin, and rounds stop before distanceMax, so distanceMin 1 and distanceMax 4
        /// return cells 2 or 3 steps away. A start cell that is None or out of bounds yields
        /// nothing.
        /// </summary>
        public IEnumerable<Vector2Int> GetAllCellsAtDistance(Vector2Int position, int distanceMin, int distanceMax)
        {
            Queue<Vector2Int> currentQueue = new Queue<Vector2Int>();
            List<Vector2Int> allSeenPosition = new List<Vector2Int>();
            List<Vector2Int> candidates = new List<Vector2Int>();
            currentQueue.Enqueue(position);
            for (int i = 0; i < distanceMax; i++)
            {
                Queue<Vector2Int> nextQueue = new Queue<Vector2Int>();
                while (currentQueue.Count > 0)
                {
                    var current = currentQueue.Dequeue();
                    // Neighbours are queued unchecked; off-grid, None and already visited cells
                    // are dropped here when dequeued.
                    if (!InBounds(current) || _grid[current] == CellType.None || allSeenPosition.Contains(current))
                    {
                        continue;
                    }
                    allSeenPosition.Add(current);
                    if (i > distanceMin)
                    {
                        candidates.Add(current);
                    }

                    foreach (var dir in EnumUtils.GetValues<Direction>())
                    {
                        nextQueue.Enqueue(current + dir.GetDirectionVectorInt());
                    }
                }

                currentQueue = nextQueue;
            }
            return candidates;
        }

        
        /// <summary>
        /// RealCost is the cost accumulated through the cost function and UnitCost the number of
        /// steps. Ignored keeps a cell out of the output while the search still expands from it.
        /// </summary>
        public struct PosWithCost
        {
            public Vector2Int Position;
            public int RealCost;
            public int UnitCost;
            public bool Ignored;

            public PosWithCost(Vector2Int position, int realCost, int unitCost, bool ignored = false)
            {
                Position = position;
                RealCost = realCost;
                UnitCost = unitCost;
                Ignored = ignored;
            }
        }

        /// <summary>
        /// Lazily yields reachable cells round by round. The round counter rises by one each pass,
        /// and a candidate whose RealCost is above it waits in the next list, so a step of cost 3
        /// from the start is handled in round 3. Output needs UnitCost above unitCostMin, so the
        /// start appears only when unitCostMin is negative. The start cell is not checked against
        /// the grid or positionsToIgnore.
        /// </summary>
        public IEnumerable<PosWithCost> GetAllCellsOrderedByRealDistance(Vector2Int position, int unitCostMin, Func<Vector2Int, Vector2Int, CellType, int> costFunction, List<Vector2Int> positionsToIgnore = null)
        {
            List<PosWithCost> currentCandidates = new List<PosWithCost>();
            List<Vector2Int> allSeenPosition = new List<Vector2Int>();
            currentCandidates.Add(new PosWithCost(position, 0, 0));
            int currentRealCost = 0;
            while (currentCandidates.Any())
            {
                List<PosWithCost> nextCandidates = new List<PosWithCost>();
                foreach (var candidate in currentCandidates)
                {
                    // A position may be queued several times; the first copy handled wins and
                    // later copies are skipped.
                    if (allSeenPosition.Contains(candidate.Position))
                    {
                        continue;
                    }
                    if (currentRealCost < candidate.RealCost)
                    {
                        nextCandidates.Add(candidate);
                        continue;
                    }
                    

                    allSeenPosition.Add(candidate.Position);
                    if (candidate.UnitCost > unitCostMin && !candidate.Ignored)
                    {
                        yield return candidate;
                    }
                    foreach (var dir in EnumUtils.GetValues<Direction>())
                    {
                        var newPos = candidate.Position + dir.GetDirectionVectorInt();
                        
                        if (!InBounds(newPos) || _grid[newPos] == CellType.None)
                        {
                            continue;
                        }
                        // The cost function gets the source cell, the target cell and the target's
                        // type; a negative result forbids that step.
                        int cost = costFunction(candidate.Position, newPos, this[newPos]);
                        if (cost < 0)
                        {
                            continue;
                        }
                        if (positionsToIgnore != null && positionsToIgnore.Contains(newPos))
                        {
                            continue;
                        }

                        // The step cost is added to the current round's counter, not to the
                        // candidate's own RealCost.
                        var newRealCost = currentRealCost + cost;
                        var t = new PosWithCost()
                        {
                            UnitCost = candidate.UnitCost + 1,
                            RealCost = newRealCost,
                            Position = newPos
                        };
                        nextCandidates.Add(t);
                    }
                }
                currentRealCost += 1;
                currentCandidates = nextCandidates;
            }
        }
    }

}
