using System;
using System.Linq;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace Xeno.Core
{
    public delegate void XuiEvent(XuiWidget widget, int data, object obj, int x, int y);

    public class XuiWidget : XenoModule
    {
        private Vector3 _size;
        private XuiEvent _action;
        private XenoNode _userNode;
        private bool _cullNodes;

        /// <summary>
        /// The size of this <code> XuiWidget </code>.
        /// </summary>
        public Vector3 Size { get { return _size; } set { _size = value; } }
        /// <summary>
        /// The action of this <code> XuiWidget </code>. 
        /// </summary>
        public XuiEvent Action { set { _action = value; } get { return _action; } }
        /// <summary>
        /// The node that is associated with this <code> XuiWidget </code>.
        /// </summary>
        public XenoNode UserNode { get { return _userNode; } set { _userNode = value; } }
        public bool CullNodes { get { return _cullNodes; } set { _cullNodes = value; } }


        /// <summary>
        /// Sets up an OpenGL ortho projection based on the width and height of the game screen.
        /// </summary>
        public static void Begin2D()
        {
            // All attributes are pushed here so that End2D's single PopAttrib restores them; every
            // Begin2D call must be paired with End2D.
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Top is 0 and bottom is DisplayHeight, so the origin is the top-left of the screen
            // and Y grows downward, in pixels.
            Matrix4 ortho = Matrix4.CreateOrthographicOffCenter(0, XenoCore.DisplayWidth, XenoCore.DisplayHeight, 0, 0.0f, 2);
            GL.LoadMatrix(ref ortho);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Disable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Disable(EnableCap.AlphaTest);
            // Depth writes are off, so 2D drawing leaves the depth buffer unchanged.
            GL.DepthMask(false);
        }


        //This resets the OpenGL attributes to what they were before.
        public static void End2D()
        {
            GL.PopAttrib();
        }

        /// <summary>
        /// This checks to see if x and y are in the bounds of this XuiWidget.
        /// <param name="pos">The Position you want to check.</param>
        /// <returns> A bool saying whether or not the coords are in bounds. </returns>
        /// </summary>
        public bool InBounds(Vector3 pos)
        {
            // Edges count as inside and Z is ignored. For example, with wPos (10,20) and Size
            // (100,50), (110,70) is inside but (111,70) is not.
            Vector3 wPos = Attached.WorldPosition; //This is so we don't call the function for everything.
            //x and y represent the upper left corner. So we have to shift x over one width to get to upper right corner, then shift y down one height to get to the bottom right. This forms a box.
            if (pos.X >= wPos.X && pos.Y >= wPos.Y && pos.X <= (wPos.X + Size.X)
                && pos.Y <= (wPos.Y + Size.Y))
                return true;
            else
                return false;
        }

        /// <summary>
        /// This is the base constructor for a <code> XuiWidget </code>
        /// </summary>
        /// <param name="size">The size of this XuiWidget</param>
        public XuiWidget(Vector2 size)
        {
            // Z is always 0 here, and InBounds only reads X and Y.
            Size = new Vector3(size.X, size.Y, 0);
            Action = null; //This ensures there is not random spurts of activity from this XuiWidget.
            CullNodes = true;
        }
    }
}
