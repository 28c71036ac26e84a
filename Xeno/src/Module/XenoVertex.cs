using System.Drawing;
using OpenTK;

namespace Xeno.Module
{
    public class XenoVertex
    {
        public Vector3 Position { get; set; }
        public Vector3 Normal { get; set; }
        public Vector3 Tex0 { get; set; }
        public Color Color { get; set; }

        public XenoVertex(Vector3 position, Vector3 normal, Vector3 tex)
        {
            Position = position;
            Normal = normal;
            Tex0 = tex;
            Color = Color.White;
        }

        /// <summary>
        /// The second vector is the texture coordinate; the normal is left at zero.
        /// </summary>
        public XenoVertex(Vector3 position, Vector3 tex)
            : this(position, Vector3.Zero, tex)
        {
        }
    }

    /// <summary>
    /// Three indices into the mesh's vertex list.
    /// </summary>
    public class XenoTriangle
    {
        public int V1 { get; set; }
        public int V2 { get; set; }
        public int V3 { get; set; }

        public XenoTriangle(int v1, int v2, int v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }
    }
}
