using System.Collections.Generic;
using System.Numerics;
using Vector2 = UnityEngine.Vector2;

namespace Graphs
{
    /// <summary>
    /// Delaunay triangulation of a set of points, computed with the Bowyer-Watson algorithm: the points are inserted one by one
    /// in a triangle that contains them all; each insertion removes the triangles whose circumcircle contains the new point and
    /// fills the hole with triangles joining the point to the hole's border.
    /// </summary>
    /// <remarks>
    /// The computations are exact: the coordinates are scaled to integers (room centers already are), and the enclosing triangle is
    /// put far enough that no circumcircle of the given points reaches it, so the edges found are exactly the Delaunay ones,
    /// the convex hull's included, even for points on a same line or a same circle.
    /// </remarks>
    public class Delaunay2D
    {
        /// <summary>
        /// An edge of the triangulation between two of the given vertices.
        /// </summary>
        public class Edge
        {
            public Vertex U { get; }
            public Vertex V { get; }

            public Edge(Vertex u, Vertex v)
            {
                U = u;
                V = v;
            }

            public override string ToString()
            {
                return $"{U} - {V}";
            }
        }

        /// <summary>
        /// A triangle of point indices, kept counter-clockwise.
        /// </summary>
        private class Triangle
        {
            public readonly int A;
            public readonly int B;
            public readonly int C;

            /// <summary>
            /// Swaps B and C when the three turn clockwise, so CircumcircleContains can read a
            /// positive determinant as inside; collinear points keep the given order.
            /// </summary>
            public Triangle(int a, int b, int c, List<Point> points)
            {
                if (Orientation(points[a], points[b], points[c]) < 0)
                {
                    (b, c) = (c, b);
                }

                A = a;
                B = b;
                C = c;
            }

            public IEnumerable<(int, int)> GetEdges()
            {
                yield return (A, B);
                yield return (B, C);
                yield return (C, A);
            }

            /// <summary>
            /// Ignores direction: true when u and v are both among A, B and C.
            /// </summary>
            public bool HasEdge(int u, int v)
            {
                return (A == u || B == u || C == u) && (A == v || B == v || C == v);
            }

            /// <summary>
            /// Returns true if the point is strictly inside the circle going through the three vertices.
            /// </summary>
            public bool CircumcircleContains(Point p, List<Point> points)
            {
                BigInteger adx = points[A].X - p.X;
                BigInteger ady = points[A].Y - p.Y;
                BigInteger bdx = points[B].X - p.X;
                BigInteger bdy = points[B].Y - p.Y;
                BigInteger cdx = points[C].X - p.X;
                BigInteger cdy = points[C].Y - p.Y;

                // The incircle determinant is positive for a point strictly inside the circle of a
                // counter-clockwise triangle; zero means the point is on the circle, which leaves
                // that triangle in place.
                BigInteger determinant = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
                                         + (bdx * bdx + bdy * bdy) * (cdx * ady - adx * cdy)
                                         + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
                return determinant.Sign > 0;
            }
        }

        private readonly struct Point
        {
            public readonly BigInteger X;
            public readonly BigInteger Y;

            public Point(BigInteger x, BigInteger y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// The edges of the triangulation. Each edge links two of the given vertices and appears once.
        /// </summary>
        public List<Edge> Edges { get; } = new List<Edge>();

        private Delaunay2D()
        {
        }

        /// <summary>
        /// Triangulates the vertices. Vertices standing at the same position as a previous one are ignored.
        /// </summary>
        public static Delaunay2D Triangulate(List<Vertex> vertices)
        {
            Delaunay2D delaunay = new Delaunay2D();

            List<Vertex> uniqueVertices = new List<Vertex>();
            // Duplicates follow Vertex's own Equals and GetHashCode; the first of equal vertices
            // is kept, and the edges refer to it.
            HashSet<Vertex> seen = new HashSet<Vertex>();
            foreach (Vertex vertex in vertices)
            {
                if (seen.Add(vertex))
                {
                    uniqueVertices.Add(vertex);
                }
            }

            // With fewer than two distinct vertices, Edges stays empty.
            if (uniqueVertices.Count < 2)
            {
                return delaunay;
            }

            List<Point> points = ToIntegerPoints(uniqueVertices);
            // Indices from superIndex up are the three vertices added by AddSuperTriangle; their
            // edges are dropped at the end.
            int superIndex = points.Count;
            AddSuperTriangle(points);

            List<Triangle> triangles = new List<Triangle> { new Triangle(superIndex, superIndex + 1, superIndex + 2, points) };
            for (int i = 0; i < superIndex; i++)
            {
                Point point = points[i];
                List<Triangle> badTriangles = triangles.FindAll(t => t.CircumcircleContains(point, points));

                // The border of the hole: the edges that belong to only one bad triangle.
                List<(int, int)> holeEdges = new List<(int, int)>();
                foreach (Triangle badTriangle in badTriangles)
                {
                    foreach ((int u, int v) in badTriangle.GetEdges())
                    {
                        // An edge that another bad triangle also has lies inside the hole; only
                        // border edges get a new triangle.
                        if (!badTriangles.Exists(other => other != badTriangle && other.HasEdge(u, v)))
                        {
                            holeEdges.Add((u, v));
                        }
                    }
                }

                // The bad triangles are removed before the new ones are added, so no new triangle
                // is caught by this removal; Contains compares references, as Triangle keeps
                // default equality.
                triangles.RemoveAll(t => badTriangles.Contains(t));
                foreach ((int u, int v) in holeEdges)
                {
                    triangles.Add(new Triangle(u, v, i, points));
                }
            }

            /* Keep the edges between given vertices only. */
            HashSet<(int, int)> addedEdges = new HashSet<(int, int)>();
            foreach (Triangle triangle in triangles)
            {
                foreach ((int u, int v) in triangle.GetEdges())
                {
                    // An edge shared by two triangles is seen twice; ordering the pair as
                    // (smaller, larger) lets the set keep it once.
                    if (u >= superIndex || v >= superIndex || !addedEdges.Add(u < v ? (u, v) : (v, u)))
                    {
                        continue;
                    }

                    delaunay.Edges.Add(new Edge(uniqueVertices[u], uniqueVertices[v]));
                }
            }

            return delaunay;
        }

        /// <summary>
        /// Scales all the coordinates by the same power of two so that they become integers, without any rounding.
        /// </summary>
        private static List<Point> ToIntegerPoints(List<Vertex> vertices)
        {
            // One power for every coordinate: a common scale leaves the triangulation unchanged.
            int scalePower = 0;
            foreach (Vertex vertex in vertices)
            {
                scalePower = System.Math.Max(scalePower, GetFractionalBitCount(vertex.Position.x));
                scalePower = System.Math.Max(scalePower, GetFractionalBitCount(vertex.Position.y));
            }

            List<Point> points = new List<Point>(vertices.Count + 3);
            foreach (Vertex vertex in vertices)
            {
                points.Add(new Point(ToScaledInteger(vertex.Position.x, scalePower), ToScaledInteger(vertex.Position.y, scalePower)));
            }

            return points;
        }

        private static int GetFractionalBitCount(float value)
        {
            // A float has at most 149 bits after the point; doubling a double is exact.
            double scaled = value;
            int bitCount = 0;
            // For 0.375 the loop goes 0.75, 1.5, 3 and returns 3.
            while (scaled != System.Math.Floor(scaled) && bitCount < 149)
            {
                scaled *= 2;
                bitCount++;
            }

            return bitCount;
        }

        private static BigInteger ToScaledInteger(float value, int scalePower)
        {
            // For -1.25 with scalePower 2: integer part -2, fraction 0.75 scaled to 3, result -2 *
            // 4 + 3 = -5, which is -1.25 * 4.
            BigInteger integerPart = new BigInteger(System.Math.Floor((double)value));
            double fraction = value - System.Math.Floor((double)value);
            for (int i = 0; i < scalePower; i++)
            {
                fraction *= 2;
            }

            return (integerPart << scalePower) + new BigInteger(fraction);
        }

        /// <summary>
        /// Adds the three vertices of a triangle containing all the points and far enough to stand outside each of their circumcircles.
        /// </summary>
        private static void AddSuperTriangle(List<Point> points)
        {
            // points holds at least two entries here, so points[0] exists.
            BigInteger minX = points[0].X, maxX = points[0].X, minY = points[0].Y, maxY = points[0].Y;
            foreach (Point point in points)
            {
                minX = BigInteger.Min(minX, point.X);
                maxX = BigInteger.Max(maxX, point.X);
                minY = BigInteger.Min(minY, point.Y);
                maxY = BigInteger.Max(maxY, point.Y);
            }

            // With integer coordinates spread over L, a triangle has an area of at least 1/2 and sides of at most 2L,
            // so its circumradius (product of the sides / 4 area) is at most 4L^3: 16L^3 is out of reach of every circumcircle.
            BigInteger extent = BigInteger.Max(BigInteger.Max(maxX - minX, maxY - minY), 1);
            // The floor of 1 keeps distance above zero when every point has the same position.
            BigInteger distance = 16 * extent * extent * extent + 16 * extent;
            // BigInteger division truncates, which moves the middle by at most half a unit, far
            // inside the margin.
            BigInteger middleX = (minX + maxX) / 2;
            BigInteger middleY = (minY + maxY) / 2;

            // These three are in clockwise order; the Triangle constructor turns them
            // counter-clockwise.
            points.Add(new Point(middleX - 3 * distance, middleY - distance));
            points.Add(new Point(middleX, middleY + 3 * distance));
            points.Add(new Point(middleX + 3 * distance, middleY - distance));
        }

        /// <summary>
        /// Sign of the cross product of (b - a) and (c - a): positive for a counter-clockwise turn,
        /// zero for collinear points.
        /// </summary>
        private static int Orientation(Point a, Point b, Point c)
        {
            return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)).Sign;
        }
    }
}
