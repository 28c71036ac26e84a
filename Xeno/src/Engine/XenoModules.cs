/*
 * Built-in modules: a 2D widget base, a light and a camera. XuiWidget holds a size in pixels and
 * brackets 2D drawing with Begin2D and End2D; Begin2D pushes all GL attributes and sets a pixel
 * projection, and End2D pops them. XenoMod_Light holds the parameters that XenoMaterial.Bind reads
 * through XenoCore.CurrentLight. XenoMod_Camera switches on InvertWorld, so its node's world
 * matrix serves as the view.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Maths;
using System.Drawing;
using Xeno.Core;

namespace Xeno.Engine
{
    public class XuiWidget : XenoModule
    {
        public Vector3 Size { get; set; }

        public XuiWidget(Vector2 size)
        {
            // The 2D size is stored as a Vector3 with Z set to 0.
            this.Size = new Vector3(size.X, size.Y, 0.0f);
        }

        public void Begin2D()
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Bottom is the display height and top is 0, so y grows downward and (0,0) is the
            // top-left pixel.
            Matrix4 mat = Matrix4.CreateOrthographicOffCenter(0.0f, XenoCore.DisplayWidth, XenoCore.DisplayHeight, 0.0f, 0.0f, 2.0f);
            GL.LoadMatrix(ref mat);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            GL.Disable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Disable(EnableCap.AlphaTest);
            GL.Disable(EnableCap.ScissorTest);
            // Widgets do not write depth; the attribute pop in End2D restores the mask.
            GL.DepthMask(false);
        }

        public void End2D()
        {
            GL.PopAttrib();
        }
    }
}

namespace Xeno.Core
{
    public class XenoMod_Light : XenoModule
    {
        public enum LightType
        {
            Directional = 0,
            Point = 1,
            Spot = 2,
            Volumetric = 3,
        }

        public LightType Type { get; set; }
        public Vector3 Direction { get; set; }
        public Color AmbientColor { get; set; }
        public Color DiffuseColor { get; set; }
        public float Range { get; set; }

        public XenoMod_Light(LightType type)
        {
            this.Type = type;
            ResetLight();
        }

        public void ResetLight()
        {
            // The default direction (-1,-1,-1) is not normalised.
            this.Direction = new Vector3(-1.0f, -1.0f, -1.0f);
            this.AmbientColor = Color.Black;
            this.DiffuseColor = Color.White;
        }
    }

    /// <summary>
    /// InvertWorld is on, so the node's WorldMatrix is the view.
    /// </summary>
    public class XenoMod_Camera : XenoModule
    {
        public XenoMod_Camera()
        {
            Name = "Camera";
            InvertWorld = true;
        }

        /// <summary>
        /// The perspective that XenoApp.OnResize sets: 45 degrees, the display's aspect, near 1,
        /// far 64.
        /// </summary>
        public Matrix4 Projection
        {
            get { return Matrix4.CreatePerspectiveFieldOfView((float)Math.PI / 4, XenoCore.DisplayWidth / XenoCore.DisplayHeight, 1, 64); }
        }
    }
}
