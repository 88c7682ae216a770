using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Room = Generator2D.Room;

/// <summary>
/// Finds the couples of rooms that are the farthest apart when walking through the level, i.e. whose shortest path is the longest.
/// Rooms are linked through their <see cref="Room.LinkedTo"/> rooms, a step costing the distance between the two room centers.
/// </summary>
public static class LongestShortestPathComputer
{
    /// <summary>
    /// Two rooms, the path going from A to B.
    /// </summary>
    public class RoomCouple
    {
        public Room A { get; }
        public Room B { get; }

        public RoomCouple(Room a, Room b)
        {
            A = a;
            B = b;
        }
    }

    /// <summary>
    /// Computes every couple of distinct rooms linked by a path, in both directions, from the longest shortest path to the shortest one.
    /// Couples of equal length keep the order of the rooms in the given list.
    /// </summary>
    public static IEnumerable<RoomCouple> ComputeOrdered(List<Room> rooms)
    {
        List<(RoomCouple couple, float shortestPathLength)> couples = new List<(RoomCouple, float)>();
        foreach (Room start in rooms)
        {
            Dictionary<Room, float> distances = ComputeShortestPathLengths(start);
            foreach (Room end in rooms)
            {
                if (end != start && distances.TryGetValue(end, out float distance))
                {
                    couples.Add((new RoomCouple(start, end), distance));
                }
            }
        }

        return couples.OrderByDescending(c => c.shortestPathLength).Select(c => c.couple).ToList();
    }

    /// <summary>
    /// Dijkstra: the length of the shortest path from start to each room it can reach.
    /// </summary>
    private static Dictionary<Room, float> ComputeShortestPathLengths(Room start)
    {
        Dictionary<Room, float> distances = new Dictionary<Room, float> { [start] = 0 };
        HashSet<Room> done = new HashSet<Room>();
        PriorityQueue<Room, float> queue = new PriorityQueue<Room, float>();
        queue.Enqueue(start, 0);

        while (queue.TryDequeue(out Room room, out float distance))
        {
            if (!done.Add(room))
            {
                continue;
            }

            foreach (Room linkedRoom in room.LinkedTo)
            {
                float newDistance = distance + Vector2.Distance(room.Bounds.center, linkedRoom.Bounds.center);
                if (!distances.TryGetValue(linkedRoom, out float knownDistance) || newDistance < knownDistance)
                {
                    distances[linkedRoom] = newDistance;
                    queue.Enqueue(linkedRoom, newDistance);
                }
            }
        }

        return distances;
    }
}
