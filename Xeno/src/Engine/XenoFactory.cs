/*
 * Builds configured nodes, grouped by kind. Most builders start from Node.PrepNode and attach
 * modules through AddModule, which also fills the node's typed slots such as Mesh and
 * MeshRenderer. Mesh.Pyramid and the Physics builders instead take an existing node: Pyramid fills
 * its mesh, and Physics hands its geometry or transform to the XP collider calls. The Filter
 * builders create a post filter and append it to a graph's filter list. Each builder returns the
 * node or filter it worked on, so calls can be chained.
 */
using System;
using System.Runtime.InteropServices;
using OpenTK;
using Xeno.Module;
using Xeno.GUI;
using Xeno.Filter;
using Xeno.Physics;

namespace Xeno.Core
{
    public class XenoFactory
    {
        public XenoFactory() { }

        public class Xui
        {
            /// <summary>
            /// A desktop gets no position and stays at its parent-relative origin.
            /// </summary>
            public static XenoNode Desktop(string name, XenoNode parent)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiDesktop();
                return node;
            }

            /// <summary>
            /// pos becomes the node's LocalPosition with Z set to 0, and siz goes to the widget.
            /// </summary>
            public static XenoNode Button(string name, XenoNode parent, string text, Vector2 pos, Vector2 siz)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiButton(siz, text);
                node.LocalPosition = new Vector3(pos.X, pos.Y, 0.0f);
                return node;
            }

            public static XenoNode Group(string name, XenoNode parent, string title, Vector2 pos, Vector2 size)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiGroup(size, title);
                node.LocalPosition = new Vector3(pos.X, pos.Y, 0.0f);
                return node;
            }

            public static XenoNode GraphView(string name, XenoNode parent, Vector2 pos, Vector2 size, XenoGraph graph)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiGraphView(size, graph);
                node.LocalPosition = new Vector3(pos.X, pos.Y, 0.0f);
                return node;
            }

            public static XenoNode GraphSelector(string name, XenoNode parent, Vector2 pos, Vector2 size, XenoGraph graph)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiGraphSelector(size, graph);
                node.LocalPosition = new Vector3(pos.X, pos.Y, 0.0f);
                return node;
            }

            public static XenoNode PropGrid(string name, XenoNode parent, Vector2 pos, Vector2 size)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiPropGrid(size);
                node.LocalPosition = new Vector3(pos.X, pos.Y, 0.0f);
                return node;
            }
        }

        public class Light
        {
            /// <summary>
            /// The light's direction and colours come from XenoMod_Light.ResetLight. XenoApp finds
            /// the node each frame through AllWithType.
            /// </summary>
            public static XenoNode Directional(string name, XenoNode parent)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XenoMod_Light(XenoMod_Light.LightType.Directional);
                return node;
            }
        }

        public class Mesh
        {
            /// <summary>
            /// Requires the node to already hold a mesh, for example one built by Node.Mesh;
            /// otherwise AssertNotNull throws.
            /// </summary>
            public static XenoNode Pyramid(XenoNode node, float size)
            {
                XenoMesh mesh = node.Mesh;
                XenoDebug.AssertNotNull(mesh, "XenoFactory.Mesh.Pyramid");
                // The apex at index 0 sits at height size, and indices 1 to 4 are the base corners
                // at y 0. For size 2, the corners are (±2,0,±2).
                XenoVertex[] someVerts = new XenoVertex[5];
                someVerts[0] = new XenoVertex(new Vector3(0.0f, size, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
                someVerts[1] = new XenoVertex(new Vector3(-size, 0.0f, -size), new Vector3(0.0f, 1.0f, 0.0f));
                someVerts[2] = new XenoVertex(new Vector3( size, 0.0f, -size), new Vector3(1.0f, 1.0f, 0.0f));
                someVerts[3] = new XenoVertex(new Vector3( size, 0.0f,  size), new Vector3(1.0f, 1.0f, 0.0f));
                someVerts[4] = new XenoVertex(new Vector3(-size, 0.0f,  size), new Vector3(0.0f, 1.0f, 0.0f));

                // The first four triangles are the sides around the apex. The last two split the
                // base square along the diagonal from corner 1 to corner 3.
                XenoTriangle[] someSides = new XenoTriangle[6];
                someSides[0] = new XenoTriangle(0, 1, 2);
                someSides[1] = new XenoTriangle(0, 2, 3);
                someSides[2] = new XenoTriangle(0, 3, 4);
                someSides[3] = new XenoTriangle(0, 4, 1);
                someSides[4] = new XenoTriangle(1, 2, 3);
                someSides[5] = new XenoTriangle(3, 4, 1);

                mesh.AddVertices = someVerts;
                mesh.AddTriangles = someSides;
                
                return node;
            }
        }

        public class Filter
        {
            /// <summary>
            /// Each makes the filter for the graph and adds it to the graph's filters, which are
            /// applied in the order they were added.
            /// </summary>
            public static FilterDOF DepthOfField(XenoGraph graph, int res)
            {
                FilterDOF filter = new FilterDOF(res);
                // The graph link is set before the filter joins the list.
                filter.ActualGraph = graph;
                graph.Filters.Add(filter);
                return filter;
            }

            public static FilterBloom Bloom(XenoGraph graph, int res)
            {
                FilterBloom filter = new FilterBloom(res);
                filter.ActualGraph = graph;
                graph.Filters.Add(filter);
                return filter;
            }
        }

        public class Physics
        {
            /// <summary>
            /// A static collider of the node's mesh where it is drawn: its vertices go through the
            /// node's WorldMatrix, so the actor stands at the origin.
            /// </summary>
            public static XenoNode Mesh(XenoNode node)
            {
                XenoMesh mesh = node.Mesh;
                XenoDebug.AssertNotNull(mesh, "XenoFactory.Physics.Mesh");
                // WorldMatrix is built from this node's own rotation and position.
                Matrix4 world = node.WorldMatrix;
                // The vertices are laid out as flat x,y,z triples; 5 vertices give 15 floats.
                float[] verts = new float[mesh.Vertices.Count * 3];
                for (int i = 0; i < mesh.Vertices.Count; i++)
                {
                    Vector3 p = Vector3.TransformPosition(mesh.Vertices[i].Position, world);
                    verts[i * 3 + 0] = p.X;
                    verts[i * 3 + 1] = p.Y;
                    verts[i * 3 + 2] = p.Z;
                }
                // Each triangle contributes three indices, so 6 triangles give 18.
                int[] indices = new int[mesh.Triangles.Count * 3];
                for (int i = 0; i < mesh.Triangles.Count; i++)
                {
                    indices[i * 3 + 0] = mesh.Triangles[i].V1;
                    indices[i * 3 + 1] = mesh.Triangles[i].V2;
                    indices[i * 3 + 2] = mesh.Triangles[i].V3;
                }

                // ShapeMesh takes unmanaged buffers; it keeps its own copy, so they are freed here.
                IntPtr vp = Marshal.AllocHGlobal(verts.Length * sizeof(float));
                IntPtr ip = Marshal.AllocHGlobal(indices.Length * sizeof(int));
                Marshal.Copy(verts, 0, vp, verts.Length);
                Marshal.Copy(indices, 0, ip, indices.Length);
                // The third argument is the vertex count and the fourth the index count, not the
                // triangle count.
                IntPtr col = XP.ShapeMesh(vp, ip, mesh.Vertices.Count, indices.Length);
                Marshal.FreeHGlobal(vp);
                Marshal.FreeHGlobal(ip);

                // As in Cube, the twelve numbers after true are a position and then three rotation
                // rows: here zero and the identity.
                XP.ActorWithCollider(col, true, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1);
                return node;
            }

            /// <summary>
            /// A static box collider with edges of size, centred where the node is drawn and
            /// turned as the node is.
            /// </summary>
            public static XenoNode Cube(XenoNode node, float size)
            {
                // In OpenTK's layout M41..M43 hold the translation and M11..M33 the rotation rows.
                // A node at (3,0,5) gives the actor position 3,0,5.
                Matrix4 m = node.WorldMatrix;
                IntPtr col = XP.ShapeCube(size, size, size, 0, 0, 0, true);
                XP.ActorWithCollider(col, true, m.M41, m.M42, m.M43, m.M11, m.M12, m.M13, m.M21, m.M22, m.M23, m.M31, m.M32, m.M33);
                return node;
            }
        }

        public class Node
        {
            public static XenoNode Mesh(string name, XenoNode parent)
            {
                // The mesh is added before its renderer. The material name is name plus
                // "_Material", which the material registry requires to be unused.
                XenoNode node = PrepNode(name, parent);
                node.AddModule = new XenoMesh();
                node.AddModule = new XenoMeshRenderer();
                node.MeshRenderer.Material = new XenoMaterial(name + "_Material");
                return node;
            }

            public static XenoNode Camera(string name, XenoNode parent)
            {
                XenoNode node = PrepNode(name, parent);
                node.AddModule = new XenoMod_Camera();
                return node;
            }

            /// <summary>
            /// A null parent makes a root node; otherwise the node is appended to the parent's
            /// children. Either way its name enters NodeMap, so a duplicate name throws.
            /// </summary>
            public static XenoNode PrepNode(string name, XenoNode parent)
            {
                XenoNode node = null;
                if (parent != null) { node = new XenoNode(name, parent); }
                else { node = new XenoNode(name); }
                return node;
            }
        }


    }
}
