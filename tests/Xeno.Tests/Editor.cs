using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using XenoCraft;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Xeno.Tests
{
    /// <summary>
    /// The editor as Program.Main makes it, loaded and drawn once. It runs one frame at a time
    /// where GameWindow.Run would loop, and keeps the last frame it drew.
    /// </summary>
    public class TestIde : XenoIDE
    {
        public byte[] Frame;

        public void Open()
        {
            Visible = true;
            OnLoad(EventArgs.Empty);
            OnResize(EventArgs.Empty);
        }

        public void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(30);
                ProcessEvents();
            }
        }

        public void Update()
        {
            OnUpdateFrame(new FrameEventArgs());
        }

        public void Render()
        {
            OnRenderFrame(new FrameEventArgs());
        }

        public override void DoPostRender()
        {
            base.DoPostRender();
            Capture();
        }

        /// <summary>
        /// The back buffer as it stands.
        /// </summary>
        public void Capture()
        {
            Frame = new byte[Width * Height * 4];
            GL.ReadPixels(0, 0, Width, Height, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, Frame);
        }

        /// <summary>
        /// A pixel of the captured frame, counted from the top left as the widgets count.
        /// </summary>
        public Color Pixel(int x, int y)
        {
            int i = ((Height - 1 - y) * Width + x) * 4;
            return Color.FromArgb(Frame[i + 3], Frame[i], Frame[i + 1], Frame[i + 2]);
        }

        public Point OnScreen(int x, int y)
        {
            return PointToScreen(new Point(x, y));
        }
    }

    /// <summary>
    /// One editor for the whole run: XenoNode.NodeMap and XenoMaterial.MatMap refuse a second
    /// entry of a name, and GL calls go to the thread whose context is current, so every test
    /// hands its work to the one thread that made it.
    /// </summary>
    public class EditorFixture : IDisposable
    {
        public static readonly string Output = Path.GetDirectoryName(typeof(EditorFixture).Assembly.Location);
        public TestIde Ide;
        public string StartLog;
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        public EditorFixture()
        {
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                Environment.CurrentDirectory = Output;
                TextWriter console = Console.Out;
                StringWriter log = new StringWriter();
                Console.SetOut(log);
                Ide = new TestIde();
                Ide.Open();
                Ide.Pump();
                Ide.Update();
                Ide.Render();
                Console.SetOut(console);
                StartLog = log.ToString();
            });
        }

        public void Run(Action action)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            work.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            done.WaitOne();
            if (error != null)
                throw new Exception("On the GL thread: " + error.Message, error);
        }

        public void Dispose()
        {
            Run(() => Ide.Dispose());
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("Editor")]
    public class EditorCollection : ICollectionFixture<EditorFixture> { }

    /// <summary>
    /// Real input through the X server's XTEST extension, as a user's mouse and keys give it.
    /// </summary>
    public class XInput
    {
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern int XSync(IntPtr display, bool discard);
        [DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, UIntPtr delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, UIntPtr delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, UIntPtr delay);

        public const int KeyW = 0x77, KeyS = 0x73, KeyA = 0x61, KeyBackSpace = 0xff08, KeyEscape = 0xff1b,
            KeySpace = 0x20, Key1 = 0x31, KeyShift = 0xffe1;
        readonly IntPtr display;

        public XInput(string name)
        {
            display = XOpenDisplay(name);
            Assert.NotEqual(IntPtr.Zero, display);
        }

        public void MoveTo(Point p)
        {
            XTestFakeMotionEvent(display, -1, p.X, p.Y, UIntPtr.Zero);
            XSync(display, false);
        }

        public void LeftButton(bool press)
        {
            XTestFakeButtonEvent(display, 1, press, UIntPtr.Zero);
            XSync(display, false);
        }

        public void Key(int keysym, bool press)
        {
            XTestFakeKeyEvent(display, XKeysymToKeycode(display, (IntPtr)keysym), press, UIntPtr.Zero);
            XSync(display, false);
            Thread.Sleep(50);
        }
    }
}
