/*
 * Cuts a mesh container along a plane into one container per side, then spawns and launches the
 * pieces as physics objects. Slice walks the index array three entries at a time and finds where
 * each triangle's edges cross the plane. It routes whole or re-triangulated pieces into two
 * SubMesh builders, and can close the cut with a fan of triangles around the mean of all crossing
 * points. CreateSlicedObject wraps a resulting Mesh in a GameObject with a box collider and a
 * light rigidbody. ApplyDispatchForce then raises its mass, pushes it after a short delay and
 * lowers the mass again, using coroutines run on Globals.Instance.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MeshSplitters
{
    public static class MeshSplitterHelper
    {
        /// <summary>
        /// Expects Triangles to hold whole triples and UVs to have an entry for every vertex index
        /// used. The positive side of the plane is returned first, then the other side, and only
        /// when at least one edge crossing was found; otherwise the list is empty and a warning is
        /// logged.
        /// </summary>
        public static IEnumerable<MeshContainer> Slice(this MeshContainer mesh, Plane cuttingPlane, bool fillIntersection)
        {
            var plane = cuttingPlane;
            var ids = mesh.Triangles;
            var vertices = mesh.Vertices;
            var uvs = mesh.UVs;

            var allIntersectionVertices = new List<Vertice>();

            var subMeshNorm = new SubMesh(mesh);
            var subMeshRev = new SubMesh(mesh);

            List<MeshContainer> results = new List<MeshContainer>();


            for (int i = 0; i < ids.Length; i += 3)
            {
                var v1id = ids[i];
                var v2id = ids[i + 1];
                var v3id = ids[i + 2];

                var uv1 = uvs[v1id];
                var uv2 = uvs[v2id];
                var uv3 = uvs[v3id];


                var v1p = vertices[v1id];
                var v2p = vertices[v2id];
                var v3p = vertices[v3id];

                // Face normal of the source triangle, handed to GetTriangleWithIntersectionPoints
                // for the pieces cut from it.
                var normal = Vector3.Cross(v1p - v2p, v1p - v3p);
                var v1 = new Vertice(v1p, uv1, v1id);
                var v2 = new Vertice(v2p, uv2, v2id);
                var v3 = new Vertice(v3p, uv3, v3id);


                //get intersecting points
                var intersectedPoints = new List<Vertice>();
                var check = new List<Vector3[]>()
            {
                new Vector3[] {v1p, v2p },
                new Vector3[] {v2p, v3p },
                new Vector3[] { v1p, v3p },
            };
                foreach (var v in check)
                {
                    var origin = v[0];
                    var vector = v[1] - origin;
                    float distance;
                    // Each edge is cast as a ray from its first corner. A hit counts only when its
                    // distance is within the edge length, so crossings beyond the far corner are
                    // dropped.
                    if (plane.Raycast(new Ray(origin, vector), out distance))
                    {
                        if (distance <= vector.magnitude)
                        {
                            var intersectionPoint = origin + distance * vector.normalized;
                            // The start UV is uv1 if the edge begins at v1p, else uv2. The end UV
                            // is uv3 if the edge ends at v3p, else uv2. This gives uv1 to uv2, uv2
                            // to uv3 and uv1 to uv3 for the three edges. A hit at distance 1 on an
                            // edge of length 4 lands a quarter of the way between them.
                            var ddf = Vector2.Lerp(v[0] == v1p ? uv1 : uv2, v[1] == v3p ? uv3 : uv2, distance / vector.magnitude);
                            intersectedPoints.Add(new Vertice(intersectionPoint, ddf, -1));
                        }
                    }
                }
                allIntersectionVertices.AddRange(intersectedPoints);

                // A plane through a corner can report zero, one or three hits. Only exactly two
                // split the triangle; every other count keeps it whole.
                if (intersectedPoints.Count == 2)
                {
                    //two intersecting points, need to split triangle as 2 triangles


                    var subNormVertices = new List<Vertice>();
                    var subRevVertices = new List<Vertice>();

                    // Both halves start with the two crossing points, and each corner then joins
                    // the half on its side, giving three vertices on one side and four on the
                    // other.
                    subNormVertices.AddRange(intersectedPoints);
                    subRevVertices.AddRange(intersectedPoints);


                    if (plane.GetSide(v1.Position))
                    {
                        subNormVertices.Add(v1);
                    }
                    else
                    {
                        subRevVertices.Add(v1);
                    }



                    if (plane.GetSide(v2.Position))
                    {
                        subNormVertices.Add(v2);
                    }
                    else
                    {
                        subRevVertices.Add(v2);
                    }


                    if (plane.GetSide(v3.Position))
                    {
                        subNormVertices.Add(v3);
                    }
                    else
                    {
                        subRevVertices.Add(v3);
                    }


                    //add triangles to corresponding submeshes
                    subMeshNorm.AddTrianglesWithInitialIndexes(GetTriangleWithIntersectionPoints(subNormVertices, normal));
                    subMeshRev.AddTrianglesWithInitialIndexes(GetTriangleWithIntersectionPoints(subRevVertices, normal));



                }
                else
                {
                    //only 1 triangle

                    var t = new Triangle()
                    {
                        v1 = v1,
                        v2 = v2,
                        v3 = v3,
                    };
                    // An uncut triangle is placed by the side of its first corner alone.
                    if (plane.GetSide(v1p))
                    {
                        subMeshNorm.AddTriangleWithInitialIndexes(t);
                    }
                    else
                    {
                        subMeshRev.AddTriangleWithInitialIndexes(t);
                    }
                    
                }

            }


            //fill gap
            if (allIntersectionVertices.Count > 1 & fillIntersection)
            {


                // The cap centre is the mean of every recorded crossing, so a point recorded by
                // two neighbouring triangles weighs twice.
                Vector3 center = Vector3.zero;
                foreach (var v in allIntersectionVertices)
                {
                    center += v.Position;
                }
                center /= allIntersectionVertices.Count;

                // One UV taken from the crossing points is used for every cap vertex, the centre
                // included.
                var uv = allIntersectionVertices.GroupBy(v => allIntersectionVertices.Where(v2 => v.UV == v2.UV)).OrderBy(v => v.Count()).First().First().UV;

                // The centre is added once per side and its index is reused by every fan triangle.
                // The -2 marker on the centre Vertice tells the loop to use that index instead of
                // adding a vertex.
                var addCenterNorm = subMeshNorm.AddVertex(center, uv);
                var addCenterRev = subMeshRev.AddVertex(center, uv);

                for (int i = 0; i < allIntersectionVertices.Count; i++)
                {
                    var v0 = new Vertice(center, uv, -2);
                    var v1 = allIntersectionVertices[i];
                    // Fans consecutive crossings around the centre in collection order, wrapping
                    // the last back to the first. Points A, B and C give (A, centre, B), (B,
                    // centre, C) and (C, centre, A).
                    var v2 = i + 1 == allIntersectionVertices.Count ? allIntersectionVertices[0] : allIntersectionVertices[i + 1];

                    var first = new Vertice(v1.Position, uv, -1);
                    var second = new Vertice(v2.Position, uv, -1);
                    var t = new Triangle()
                    {
                        v1 = first,
                        v2 = v0,
                        v3 = second
                    };


                    // matchDirection gets the negated plane normal for the positive side's copy
                    // and the plane normal for the other side's copy, since the two caps face
                    // opposite ways.
                    t.matchDirection(-plane.normal);


                    subMeshNorm.AddTriangleWithSubMeshIndexes(
                        t.v1.IndexInTriangles == -2 ? addCenterNorm : subMeshNorm.AddVertice(t.v1),
                        t.v2.IndexInTriangles == -2 ? addCenterNorm : subMeshNorm.AddVertice(t.v2),
                        t.v3.IndexInTriangles == -2 ? addCenterNorm : subMeshNorm.AddVertice(t.v3));

                    t.matchDirection(plane.normal);
                    subMeshRev.AddTriangleWithSubMeshIndexes(
                        t.v1.IndexInTriangles == -2 ? addCenterRev : subMeshRev.AddVertice(t.v1),
                        t.v2.IndexInTriangles == -2 ? addCenterRev : subMeshRev.AddVertice(t.v2),
                        t.v3.IndexInTriangles == -2 ? addCenterRev : subMeshRev.AddVertice(t.v3));

                }

            }


            //Create Meshes
            if (allIntersectionVertices.Count > 0)
            {
                var normalMesh = subMeshNorm.GetSubMeshContainer();
                var otherMesh = subMeshRev.GetSubMeshContainer();

                results.Add(normalMesh);
                results.Add(otherMesh);
            }
            if (allIntersectionVertices.Count == 0)
            {
                Debug.LogWarning("No intersection");
            }
            return results;
        }


        /// <summary>
        /// Triangulates one half of a cut triangle. Indices 0 and 1 are the crossing points; the
        /// rest are original corners in v1, v2, v3 order. Three vertices give one triangle and four
        /// give two, while fewer than three give none. With five, only the first four are used.
        /// Each triangle goes through matchDirection with the source normal before being yielded
        /// lazily.
        /// </summary>
        static IEnumerable<Triangle> GetTriangleWithIntersectionPoints(List<Vertice> vertices, Vector3 norm)
        {
            List<int[]> ids = new List<int[]>();
            int n = vertices.Count;

            if (n <= 2)
            {
                yield break;
            }
            else if (n == 3)
            {
                ids.Add(new int[] { 1, 0, 2 });
            }
            else if (n == 4)
            {
                // The dot product tells which kept corner lies next to crossing point 0. If point
                // 0 minus point 1 points the same way as corner 2 minus corner 3, the quad runs 0,
                // 2, 3, 1 and is cut along 0-3. Otherwise it runs 0, 3, 2, 1 and is cut along 0-2,
                // so the two triangles do not overlap.
                if (Vector3.Dot(vertices[0].Position - vertices[1].Position, vertices[2].Position - vertices[3].Position) >= 0)
                {
                    ids.Add(new int[] { 0, 2, 3 });
                    ids.Add(new int[] { 0, 3, 1 });
                }
                else
                {
                    ids.Add(new int[] { 0, 3, 2 });
                    ids.Add(new int[] { 0, 2, 1 });
                }
            }
            else if (n == 5)
            {
                if (Vector3.Dot(vertices[0].Position - vertices[1].Position, vertices[2].Position - vertices[3].Position) >= 0)
                {
                    ids.Add(new int[] { 0, 2, 3 });
                    ids.Add(new int[] { 0, 3, 1 });
                }
                else
                {
                    ids.Add(new int[] { 0, 3, 2 });
                    ids.Add(new int[] { 0, 2, 1 });
                }
            }



            foreach (var data in ids)
            {
                var triangle = new Triangle()
                {
                    v1 = vertices[data[0]],
                    v2 = vertices[data[1]],
                    v3 = vertices[data[2]]
                };
                triangle.matchDirection(norm);
                yield return triangle;
            }
            yield break;
        }

        /// <summary>
        /// Passing null for the limit skips configuring DestroyIfUnderY; the default is -0.5. The
        /// box collider is sized from the mesh bounds in the mesh's local space, and the rigidbody
        /// starts at a mass of 0.01.
        /// </summary>
        public static GameObject CreateSlicedObject(this Mesh mesh, Material material, float? destroyIfUnderYLimit = -0.5f)
        {
            var gameObject = GameObjectFactory.Instantiate("Sliced", new System.Type[]
            {
                typeof(DestroyIfUnderY),
                typeof(MeshFilter),
                typeof(MeshRenderer),
                typeof(BoxCollider),
                typeof(Rigidbody)
            });
            if (destroyIfUnderYLimit.HasValue)
            {
                gameObject.GetComponent<DestroyIfUnderY>().SetLimit(destroyIfUnderYLimit.Value);
            }

            gameObject.layer = Globals.PropsSlicedLayer;

            gameObject.GetComponent<MeshFilter>().mesh = mesh;
            gameObject.GetComponent<MeshRenderer>().sharedMaterial = material;

            var collider = gameObject.GetComponent<BoxCollider>();
            collider.center = mesh.bounds.center;
            collider.size = mesh.bounds.size;


            gameObject.GetComponent<Rigidbody>().mass = 0.01f;
            return gameObject;
        }

        /// <summary>
        /// Raises the mass to 1 for the delayed impulse, schedules the side push 0.05 s later only
        /// when a centre is given, and returns the mass to 0.01 after 0.2 s. With the default force
        /// 5, the push adds 5 units of velocity away from the centre and 1.25 upward.
        /// </summary>
        public static void ApplyDispatchForce(GameObject slicedGO, Vector3? explosionCenter = null, float explosionForce = 5)
        {
            var rigidBody = slicedGO.GetComponent<Rigidbody>();
            var collider = slicedGO.GetComponent<Collider>();
            rigidBody.mass = 1;

            
            if (explosionCenter != null)
            {
                Globals.Instance.StartCoroutine(AddSideForceAfter(rigidBody, collider, explosionCenter.Value, explosionForce * 1f, 0.05f));
            }
            Globals.Instance.StartCoroutine(SetMassAtAfterSec(rigidBody, 0.2f, 0.01f));


        }

        static IEnumerator AddSideForceAfter(Rigidbody rigidbody, Collider collider, Vector3 center, float force, float time)
        {
            yield return new WaitForSeconds(time);
            // The object may be destroyed during the wait; Unity's truth test is false for
            // destroyed objects, so nothing is pushed then.
            if (rigidbody && collider)
            {

                //add force to side
                var vector = (collider.bounds.center - center).normalized * force;
                rigidbody.AddForce(vector, ForceMode.Impulse);


                //force upwards
                rigidbody.AddForce(Vector3.up * force * 0.25f, ForceMode.Impulse);
            }
            yield break;

        }

        static IEnumerator AddExplosionForceAfter(Rigidbody rigidbody, Vector3 center, float explosionForce ,float time)
        {
            yield return new WaitForSeconds(time);
            if (rigidbody)
            {
                // After the delay, applies the impulse with radius 0.5 and upwards modifier 0.5,
                // if the body still exists.
                rigidbody.AddExplosionForce(explosionForce, center, .5f, 0.5f, ForceMode.Impulse);
            }
            yield break;
        }


        static IEnumerator SetMassAtAfterSec(Rigidbody rigidbody, float time, float mass)
        {
            yield return new WaitForSeconds(time);
            if (rigidbody)
            {
                rigidbody.mass = mass;
            }
            yield break;
        }
    }
}
