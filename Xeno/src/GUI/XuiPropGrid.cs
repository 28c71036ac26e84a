/*
 * Lists a node's modules and their XenoProp-marked properties as text over a white box. Lines
 * rebuilds the strings by reflection on every render, and DoRender draws the box in 2D, then as
 * many lines as fit, reusing one rendered text per distinct string kept in Texts.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using Xeno.Core.XenoText;

namespace Xeno.GUI
{
	/// <summary>
	/// Shows UserNode: its name, then for each of its modules the module's Name and the
	/// properties that carry [XenoProp], as "name: value". With no node the grid is empty.
	/// </summary>
	public class XuiPropGrid : XuiWidget
	{
		public const int RowHeight = 16;
		Dictionary<string, XenoTextCache> Texts = new Dictionary<string, XenoTextCache>();

		public XuiPropGrid(Vector2 size)
			: base(size)
		{
		}

		public List<string> Lines()
		{
			List<string> lines = new List<string>();
			if (UserNode == null)
				return lines;
			lines.Add(UserNode.Name);
			foreach (XenoModule module in UserNode.Modules)
			{
				lines.Add("  " + module.Name);
				// A property carrying several XenoProp attributes yields one line per attribute,
				// all showing the same value.
				foreach (PropertyInfo prop in module.GetType().GetProperties())
					foreach (XenoProp attr in prop.GetCustomAttributes(typeof(XenoProp), true))
						lines.Add("    " + attr.Name + ": " + prop.GetValue(module, null));
			}
			return lines;
		}

		public override void DoRender()
		{
			Vector3 wp = Attached.WorldPosition;
			List<string> lines = Lines();

			Begin2D();
			GL.Color4(Color.White);
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y + Size.Y);
			GL.Vertex2(wp.X, wp.Y + Size.Y);
			GL.End();
			End2D();

			// Only whole rows are drawn: with Size.Y 50, rows 0 to 2 fit since 3*16 is 48, and row
			// 3 would need 64.
			for (int i = 0; i < lines.Count && (i + 1) * RowHeight <= Size.Y; i++)
			{
				if (!Texts.ContainsKey(lines[i]))
					Texts[lines[i]] = XenoText.CreateText(lines[i]);
				XenoText.DrawText(Texts[lines[i]], (int)wp.X + 4, (int)wp.Y + i * RowHeight, Color.Black);
			}
		}
	}
}
