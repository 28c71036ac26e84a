/*
 * Draws a panel in three layers: a gainsboro fill, a title bar, then a one-pixel dim gray outline.
 * The bar is as tall as the cached title text plus two pixels and runs from steel blue at its top
 * corners to dark slate blue at its bottom ones. The title is drawn last, in white.
 */
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using Xeno.Core.XenoText;

namespace Xeno.GUI
{
	/// <summary>
	/// A framed panel with its title along the top.
	/// </summary>
	public class XuiGroup : XuiWidget
	{
		public string Title { get; private set; }
		XenoTextCache TitleCache;

		public XuiGroup(Vector2 size, string title)
			: base(size)
		{
			Title = title;
			TitleCache = XenoText.CreateText(title);
		}

		public override void DoRender()
		{
			Vector3 wp = Attached.WorldPosition;
			// The bar height follows the title text's height, so the text fits inside the bar.
			float bar = TitleCache.Height + 2;

			Begin2D();
			GL.Color4(Color.Gainsboro);
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y + Size.Y);
			GL.Vertex2(wp.X, wp.Y + Size.Y);
			// The top two corners get one colour and the bottom two another, so the bar's colour
			// changes from top to bottom.
			GL.Color4(Color.SteelBlue);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			GL.Color4(Color.DarkSlateBlue);
			GL.Vertex2(wp.X + Size.X, wp.Y + bar);
			GL.Vertex2(wp.X, wp.Y + bar);
			GL.End();

			GL.LineWidth(1.0f);
			GL.Color4(Color.DimGray);
			GL.Begin(BeginMode.LineLoop);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y + Size.Y);
			GL.Vertex2(wp.X, wp.Y + Size.Y);
			GL.End();
			End2D();

			// The text is drawn after End2D, 5 pixels in from the left and 1 pixel down.
			XenoText.DrawText(TitleCache, (int)wp.X + 5, (int)wp.Y + 1, Color.White);
		}
	}
}
