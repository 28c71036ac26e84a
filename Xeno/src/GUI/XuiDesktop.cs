using System.Linq;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Xeno.Core;

namespace Xeno.GUI
{
    /// <summary>
    /// Size is read from the display size once, in the constructor, and is not updated afterwards.
    /// </summary>
    public class XuiDesktop : XuiWidget 
    {
        
        /// <summary>
        /// The standard constructor for creating a <code> XuiDesktop </code>. 
        /// </summary>
        public XuiDesktop() : base(new Vector2(XenoCore.DisplayWidth, XenoCore.DisplayHeight))
        {
        }

        /// <summary>
        /// This renders out the <code> XuiDesktop </code> 
        /// with a gradient from grey to white. 
        /// </summary>
        public override void DoRender()
        {
            // Drawing happens inside the Begin2D/End2D pair, so the projection and attributes are
            // restored afterwards.
            Begin2D();
            // Each colour applies to the vertices after it, so the top edge is Silver and the
            // bottom edge is WhiteSmoke.
            GL.Color4(Color.Silver);
            GL.Begin(BeginMode.Quads);
            GL.Vertex2(Attached.WorldPosition.X, Attached.WorldPosition.Y);
            GL.Vertex2(Attached.WorldPosition.X + Size.X, Attached.WorldPosition.Y);
            GL.Color4(Color.WhiteSmoke);
            GL.Vertex2(Attached.WorldPosition.X + Size.X, Attached.WorldPosition.Y + Size.Y);
            GL.Vertex2(Attached.WorldPosition.X, Attached.WorldPosition.Y + Size.Y);
            GL.End();
            End2D();
        }
    }
}
