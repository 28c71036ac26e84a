using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using Xeno.Filter;

namespace Xeno.GUI
{
	/// <summary>
	/// The graph as the view camera sees it, lit by the graph's own lights, inside the widget's
	/// rectangle; where the graph has filters, through them in the order they were added.
	/// </summary>
	public class XuiGraphView : XuiWidget
	{
		public XenoGraph Graph { get; set; }

		public XuiGraphView(Vector2 size, XenoGraph graph)
			: base(size)
		{
			Graph = graph;
		}

		public override void DoRender()
		{
			Vector3 wp = Attached.WorldPosition;
			// GL counts rows from the bottom of the window.
			int x = (int)wp.X, y = (int)(XenoCore.DisplayHeight - wp.Y - Size.Y), w = (int)Size.X, h = (int)Size.Y;

			GL.PushAttrib(AttribMask.AllAttribBits);
			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();

			XenoTexture2D frame = null;
			foreach (XenoFilter filter in Graph.Filters)
				frame = filter.Render(frame);

			if (frame == null)
			{
				GL.Viewport(x, y, w, h);
				GL.Scissor(x, y, w, h);
				GL.Enable(EnableCap.ScissorTest);
				GL.Enable(EnableCap.DepthTest);
				GL.DepthMask(true);
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
				XenoFilter.DrawGraph(Graph);
			}
			else
			{
				Begin2D();
				GL.Disable(EnableCap.DepthTest);
				GL.Color4(Color.White);
				frame.Bind(0);
				GL.Begin(BeginMode.Quads);
				GL.TexCoord2(0, 1); GL.Vertex2(wp.X, wp.Y);
				GL.TexCoord2(1, 1); GL.Vertex2(wp.X + Size.X, wp.Y);
				GL.TexCoord2(1, 0); GL.Vertex2(wp.X + Size.X, wp.Y + Size.Y);
				GL.TexCoord2(0, 0); GL.Vertex2(wp.X, wp.Y + Size.Y);
				GL.End();
				frame.Unbind(0);
				End2D();
			}

			GL.MatrixMode(MatrixMode.Projection);
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PopMatrix();
			GL.PopAttrib();
		}
	}
}
