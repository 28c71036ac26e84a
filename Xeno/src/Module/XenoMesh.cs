/*
 * Holds a mesh as a vertex list plus a list of triangles that index into it. Vertices and
 * triangles are appended through write-only properties or AddTri. FlipNormals negates the normals
 * of the vertices present when it is set true. BoundingBox scans every position on each read.
 */
using System.Collections.Generic;
using OpenTK;
using Xeno.Core;

namespace Xeno.Module
{
    public class XenoMesh : XenoModule
    {
        public List<XenoVertex> Vertices { get; set; }
        public List<XenoTriangle> Triangles { get; set; }

        public XenoMesh()
        {
            Name = "Mesh";
            Vertices = new List<XenoVertex>();
            Triangles = new List<XenoTriangle>();
        }

        /// <summary>
        /// Write-only, as XenoNode.AddModule: each assignment appends.
        /// </summary>
        public XenoVertex AddVertex { set { Vertices.Add(value); } }
        /// <summary>
        /// AddRange appends in array order. Triangle indices are positions in Vertices, so the
        /// order vertices go in decides what each index means.
        /// </summary>
        public XenoVertex[] AddVertices { set { Vertices.AddRange(value); } }
        public XenoTriangle AddTriangle { set { Triangles.Add(value); } }
        public XenoTriangle[] AddTriangles { set { Triangles.AddRange(value); } }

        public void AddTri(int a, int b, int c)
        {
            AddTriangle = new XenoTriangle(a, b, c);
        }

        /// <summary>
        /// Only records the last value set. Setting it true twice flips the normals twice, which
        /// restores them, and setting it false leaves them as they are.
        /// </summary>
        bool flipNormals = false;
        /// <summary>
        /// Setting it true turns every vertex normal round at that moment; vertices added later
        /// keep theirs.
        /// </summary>
        public bool FlipNormals
        {
            get { return flipNormals; }
            set
            {
                if (value)
                    foreach (XenoVertex vertex in Vertices)
                        vertex.Normal = -vertex.Normal;
                flipNormals = value;
            }
        }

        /// <summary>
        /// The least corner, then the greatest.
        /// </summary>
        public Vector3[] BoundingBox
        {
            get
            {
                Vector3[] bb = new Vector3[2];
                for (int i = 0; i < Vertices.Count; i++)
                {
                    Vector3 p = Vertices[i].Position;
                    // The first vertex seeds both corners. For example, (1,5,0) and (3,2,-1) give
                    // (1,2,-1) and (3,5,0). With no vertices, both corners stay Vector3.Zero.
                    bb[0] = i == 0 ? p : Vector3.ComponentMin(bb[0], p);
                    bb[1] = i == 0 ? p : Vector3.ComponentMax(bb[1], p);
                }
                return bb;
            }
        }
    }
}
