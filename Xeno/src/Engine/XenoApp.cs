/*
 * Runs the game window: it sets up a scene graph with a camera, publishes itself and that scene
 * through static XenoCore fields, and drives every frame. OnUpdateFrame runs the DoUpdate hook and
 * then updates the whole node tree. OnRenderFrame clears the screen and collects the light nodes
 * into XenoCore.LightList. It then renders the tree between DoPreRender and DoPostRender, counts
 * frames and swaps buffers. Subclasses change behaviour only through the four Do* hooks, and
 * DoInit runs once from OnLoad after the GL state is set.
 */
using System;

using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using OpenTK.Graphics;
using Xeno.Module;
using Xeno.Maths;

namespace Xeno.Core
{
    public class XenoApp : GameWindow
    {
        //Game & Engine Instance
        public static XenoApp Instance;

        //FPS Counter
        int Frame;
        /// <summary>
        /// Environment.TickCount after which the frame count is published and reset. It starts at
        /// zero and is moved one second ahead at each report.
        /// </summary>
        int NextTick;
        /// <summary>
        /// Frames rendered in the last report window of about a second. For example, 250 frames
        /// before the tick passes gives 250.
        /// </summary>
        int Fps;

        public XenoApp() : base(800, 600, GraphicsMode.Default, "OpenTK Quick Start Sample")
        {
            this.VSync = VSyncMode.Off;

            // The default constructor reads back the base window's 800x600 size.
            XenoCore.DisplayWidth = Width;
            XenoCore.DisplayHeight = Height;

            ResetEngine();
        }

        public XenoApp(int width, int height, string title) : base(width, height, GraphicsMode.Default, title)
        {
            this.VSync = VSyncMode.Off;

            XenoCore.DisplayWidth = width;
            XenoCore.DisplayHeight = height;

            ResetEngine();
        }

        public void ResetEngine()
        {
            // Instance is set first, because XenoInput.Init reads XenoApp.Instance.Mouse.
            Instance = this;
            XenoCore.CurrentApp = this;
            // The root and camera nodes register their names in the static NodeMap, which rejects
            // duplicates, so these names must still be unused here.
            XenoCore.CurrentScene = new XenoGraph();
            XenoCore.CurrentView = XenoFactory.Node.Camera("View Camera", XenoCore.CurrentScene.RootNode);
            XenoInput.Init();
            XenoText.XenoText.Init();
        }

        protected override void OnLoad(EventArgs e)
        {
            GL.ClearColor(System.Drawing.Color.MidnightBlue);
            GL.Enable(EnableCap.DepthTest);
            DoInit();
        }

        public XenoNode RootNode()
        {
            return XenoCore.CurrentScene.RootNode;
        }

        public virtual void DoInit() { }
        public virtual void DoUpdate() { }
        public virtual void DoPreRender(){}
        public virtual void DoPostRender(){}

        protected override void OnResize(EventArgs e)
        {
            GL.Viewport(ClientRectangle);
            // The aspect comes from the new client size; 800x600 gives 1.333. Near is 1 and far is
            // 64, matching XenoMod_Camera.Projection.
            Matrix4 mat = Matrix4.CreatePerspectiveFieldOfView((float)Math.PI / 4, (float)Width / Height, 1, 64);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref mat);
        }

        //Abstract OpenTK Impl.
        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            if (Keyboard[Key.Escape])
                Exit();

            // The hook runs before the tree update, so changes it makes are seen by the modules in
            // the same frame.
            DoUpdate();
            XenoCore.CurrentScene.RootNode.PerformUpdate();
        }

        protected override void OnRenderFrame(FrameEventArgs e)
        {
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            // The light list is rebuilt every frame, so lights added during the update are used.
            // AllWithType matches the exact module type.
            XenoCore.LightList = XenoCore.CurrentScene.RootNode.AllWithType(typeof(XenoMod_Light), null);

            DoPreRender();
                XenoCore.CurrentScene.RootNode.PerformRender();
            DoPostRender();

            Frame++;

            // Once a second, Frame becomes Fps and counting restarts from zero.
            if (System.Environment.TickCount > this.NextTick)
            {
                this.Fps = this.Frame;
                this.NextTick = System.Environment.TickCount + 1000;
                this.Frame = 0;
                Console.WriteLine("FPS:" + Fps);
            }

            SwapBuffers();
        }
    }
}
