using System.Collections.Generic;
using UnityEngine;

namespace Graphs
{
    /// <summary>
    /// Prim's algorithm: the minimum spanning tree of a graph given by its edges.
    /// </summary>
    public static class Prim
    {
        /// <summary>
        /// An undirected edge weighted by the distance between its two vertices.
        /// </summary>
        public class Edge
        {
            public Vertex U { get; }
            public Vertex V { get; }
            public float Distance { get; }

            public Edge(Vertex u, Vertex v)
            {
                U = u;
                V = v;
                Distance = Vector2.Distance(u.Position, v.Position);
            }

            public override bool Equals(object obj)
            {
                return obj is Edge other &&
                       ((U.Equals(other.U) && V.Equals(other.V)) || (U.Equals(other.V) && V.Equals(other.U)));
            }

            public override int GetHashCode()
            {
                // Same hash whatever the order of the vertices.
                return U.GetHashCode() ^ V.GetHashCode();
            }

            public override string ToString()
            {
                return $"{U} - {V}";
            }
        }

        /// <summary>
        /// Grows a tree from <paramref name="start"/>, adding each time the shortest edge that reaches a vertex not in the tree yet, until no edge does.
        /// </summary>
        /// <returns>The edges of the tree, in the order they were taken. Only the vertices connected to start are spanned.</returns>
        public static List<Edge> MinimumSpanningTree(List<Edge> edges, Vertex start)
        {
            HashSet<Vertex> inTree = new HashSet<Vertex> { start };
            List<Edge> tree = new List<Edge>();

            while (true)
            {
                Edge shortestEdge = null;
                foreach (Edge edge in edges)
                {
                    bool uInTree = inTree.Contains(edge.U);
                    bool vInTree = inTree.Contains(edge.V);
                    if (uInTree == vInTree)
                    {
                        // Both inside (would make a cycle) or both outside (not reachable yet).
                        continue;
                    }

                    if (shortestEdge == null || edge.Distance < shortestEdge.Distance)
                    {
                        shortestEdge = edge;
                    }
                }

                if (shortestEdge == null)
                {
                    return tree;
                }

                tree.Add(shortestEdge);
                inTree.Add(shortestEdge.U);
                inTree.Add(shortestEdge.V);
            }
        }
    }
}
