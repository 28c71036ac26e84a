using OpenTK;
using Xeno.Module;
using Xeno.GUI;

namespace Xeno.Engine
{
    public class XenoFactory
    {
        public XenoFactory() { }

        public class Xui
        {
            /// <summary>
            /// These helpers create nodes with one preconfigured module; a null parent creates a
            /// detached root.
            /// </summary>
            public static XenoNode Desktop(string name, XenoNode parent)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiDesktop();
                return node;
            }

            public static XenoNode Button(string name, XenoNode parent, string text, Vector2 pos, Vector2 siz)
            {
                XenoNode node = XenoFactory.Node.PrepNode(name, parent);
                node.AddModule = new XuiButton(siz, text);
                node.LocalPosition = new Vector3(pos.X, pos.Y, 0.0f);
                return node;
            }
        }

        public class Light
        {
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
            /// otherwise AssertNull throws.
            /// </summary>
            public static XenoNode Pyramid(XenoNode node, float size)
            {
                XenoMesh mesh = node.Mesh;
                XenoDebug.AssertNull(mesh, "XenoFactory.Mesh.Pyramid");
                XenoVertex[] someVerts = new XenoVertex[5];
                // The second vector is passed as a texture coordinate; the apex gets (0,0) and the
                // base corners get u and v of 0 or 1.
                someVerts[0] = new XenoVertex(new Vector3(0.0f, size, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
                someVerts[1] = new XenoVertex(new Vector3(-size, 0.0f, -size), new Vector3(0.0f, 1.0f, 0.0f));
                someVerts[2] = new XenoVertex(new Vector3( size, 0.0f, -size), new Vector3(1.0f, 1.0f, 0.0f));
                someVerts[3] = new XenoVertex(new Vector3( size, 0.0f,  size), new Vector3(1.0f, 1.0f, 0.0f));
                someVerts[4] = new XenoVertex(new Vector3(-size, 0.0f,  size), new Vector3(0.0f, 1.0f, 0.0f));

                XenoTriangle[] someSides = new XenoTriangle[6];
                someSides[0] = new XenoTriangle(0, 1, 2);
                someSides[1] = new XenoTriangle(0, 2, 3);
                someSides[2] = new XenoTriangle(0, 3, 4);
                someSides[3] = new XenoTriangle(0, 4, 1);
                // The last two triangles form the base quad, so the base is covered twice over.
                someSides[4] = new XenoTriangle(1, 2, 3);
                someSides[5] = new XenoTriangle(3, 4, 1);

                mesh.AddVertices = someVerts;
                mesh.AddTriangles = someSides;
                
                return node;
            }
        }

        public class Node
        {
            /// <summary>
            /// Adds the mesh before its renderer and gives the node a material named name +
            /// "_Material"; that name must be unused in MatMap, or Add throws.
            /// </summary>
            public static XenoNode Mesh(string name, XenoNode parent)
            {
                XenoNode node = PrepNode(name, parent);
                node.AddModule = new XenoMesh();
                node.AddModule = new MeshRenderer();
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
            /// The node name must be unique across NodeMap, since both constructors Add to that
            /// static dictionary.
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
