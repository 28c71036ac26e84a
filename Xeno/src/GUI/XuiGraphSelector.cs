/*
 * Lists a graph's nodes as indented rows and lets a left click pick one. AddRows walks the tree
 * depth first, each node before its children, filling two parallel lists so that row index and
 * depth line up. Click and DoRender each rebuild these lists, so the rows follow the graph's
 * current shape. FittingRows caps both at what the widget height holds. Selected is kept as a row
 * index, not a node.
 */
using System.Collections.Generic;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Xeno.Core;
using Xeno.Core.XenoText;

namespace Xeno.GUI
{
	/// <summary>
	/// The graph's nodes, one row each by name, indented by depth, from the root down as the graph
	/// stands now. A left click on a row marks it and hands its node to Action.
	/// </summary>
	public class XuiGraphSelector : XuiWidget
	{
		public XenoGraph Graph { get; set; }
		public int Selected { get; private set; }
		public const int RowHeight = 16;
		/// <summary>
		/// Holds the button state from the previous update, so a held button clicks once, on the
		/// press.
		/// </summary>
		bool WasDown = false;
		/// <summary>
		/// Text caches keyed by node name and built on first draw; nodes with the same name share
		/// one cache.
		/// </summary>
		Dictionary<string, XenoTextCache> Texts = new Dictionary<string, XenoTextCache>();

		public XuiGraphSelector(Vector2 size, XenoGraph graph)
			: base(size)
		{
			Graph = graph;
			Selected = -1;
		}

		void AddRows(XenoNode node, int depth, List<XenoNode> nodes, List<int> depths)
		{
			nodes.Add(node);
			depths.Add(depth);
			foreach (XenoNode child in node.Nodes)
				AddRows(child, depth + 1, nodes, depths);
		}

		/// <summary>
		/// Rows that don't fit are neither drawn nor clicked.
		/// </summary>
		int FittingRows(int count)
		{
			// Example: a height of 100 holds 100 / 16 = 6 rows, so a graph of 9 nodes shows and
			// accepts only its first 6.
			return System.Math.Min(count, (int)Size.Y / RowHeight);
		}

		public override void DoUpdate()
		{
			bool down = XenoInput.IsMouseDown(MouseButton.Left);
			if (down && !WasDown)
				Click((int)XenoInput.MouseX(), (int)XenoInput.MouseY());
			WasDown = down;
		}

		public void Click(int x, int y)
		{
			if (!InBounds(new Vector3(x, y, 0)))
				return;
			List<XenoNode> nodes = new List<XenoNode>();
			AddRows(Graph.RootNode, 0, nodes, new List<int>());
			// The row is the offset below the widget's top in whole rows: 40 pixels down gives 40
			// / 16 = 2.
			int row = (y - (int)Attached.WorldPosition.Y) / RowHeight;
			if (row >= FittingRows(nodes.Count))
				return;
			Selected = row;
			if (Action != null)
				Action(this, row, nodes[row], x, y);
		}

		public override void DoRender()
		{
			Vector3 wp = Attached.WorldPosition;
			List<XenoNode> nodes = new List<XenoNode>();
			List<int> depths = new List<int>();
			AddRows(Graph.RootNode, 0, nodes, depths);
			int rows = FittingRows(nodes.Count);

			Begin2D();
			GL.Color4(Color.White);
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y + Size.Y);
			GL.Vertex2(wp.X, wp.Y + Size.Y);
			// The bound is checked again because the graph may have shrunk since the click. The
			// highlight follows the background in the same quad batch, so it is drawn over it.
			if (Selected >= 0 && Selected < rows)
			{
				float top = wp.Y + Selected * RowHeight;
				GL.Color4(Color.LightSteelBlue);
				GL.Vertex2(wp.X, top);
				GL.Vertex2(wp.X + Size.X, top);
				GL.Vertex2(wp.X + Size.X, top + RowHeight);
				GL.Vertex2(wp.X, top + RowHeight);
			}
			GL.End();
			End2D();

			for (int i = 0; i < rows; i++)
			{
				string name = nodes[i].Name;
				if (!Texts.ContainsKey(name))
					Texts[name] = XenoText.CreateText(name);
				// Each depth level indents a further 12 pixels past a 4 pixel margin.
				XenoText.DrawText(Texts[name], (int)wp.X + 4 + depths[i] * 12, (int)wp.Y + i * RowHeight, Color.Black);
			}
		}
	}
}
