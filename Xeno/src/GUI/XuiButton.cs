/*
 * Draws a rectangular button with centered text and tracks mouse hover and left-button press over
 * it. DoUpdate recomputes Over and Pushed from the mouse position against the attached node's
 * world position and Size. DoRender picks its fill color from those flags, so it shows the latest
 * update's state.
 */
using OpenTK;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Xeno.Core;
using Xeno.Core.XenoText;

namespace Xeno.GUI
{
	public class XuiButton : XuiWidget
	{
		string mText;
		public string Text { get { return mText; } set { mText = value; if (mTextCache != null) TextCache = Xeno.Core.XenoText.XenoText.CreateText(value); } }
		XenoTextCache mTextCache;
		public XenoTextCache TextCache { 
			get
			{
				return mTextCache;
			}
			private set
			{
				mTextCache = value;
			}
		}
		bool mOver, mPushed;
		public XuiButton(Vector2 size, string text)
			: base(size)
		{
			Text = text;
			// The cache is first built here; later changes to Text rebuild it.
			TextCache = Xeno.Core.XenoText.XenoText.CreateText(Text);
		}
		public bool Over { get { return mOver; } private set { mOver = value; } }
		public bool Pushed { get { return mPushed; } private set { mPushed = value; } }
		public override void DoUpdate()
		{
			float mousex, mousey;
			bool click;

			// Read the mouse state.
			mousex = Xeno.Core.XenoInput.MouseX();
			mousey = Xeno.Core.XenoInput.MouseY();
			click = Xeno.Core.XenoInput.IsMouseDown(MouseButton.Left);
			Vector3 wp = Attached.WorldPosition;

			// Both flags reset every update, so moving off the button or releasing the mouse
			// clears them; all four edges count as inside.
			Over = false;
			Pushed = false;
			// Test if this object is hovered by mouse.
			if (mousex >= wp.X && mousex <= wp.X + Size.X)
			{
				if (mousey >= wp.Y && mousey <= wp.Y + Size.Y)
				{
					if (click)
					{
						Pushed = true;
					}
					Over = true;
				}
			}
			base.DoUpdate();
		}
		public override void DoRender()
		{
			Xeno.Core.XuiWidget.Begin2D();
			
			Vector3 wp = Attached.WorldPosition;

			if (Pushed)
			{
				GL.Color4(Color.White);
			}
			else if (Over)
			{
				GL.Color4(Color.DarkBlue);
			}
			else
			{
				GL.Color4(Color.Azure);
			}

			GL.Begin(BeginMode.Quads);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			// Only the top corners get the state color, and the bottom corners get DarkSlateBlue,
			// giving a vertical gradient.
			GL.Color4(Color.DarkSlateBlue);
			GL.Vertex2(wp.X + Size.X, wp.Y + Size.Y);
			GL.Vertex2(wp.X, wp.Y + Size.Y);
			GL.End();

			GL.LineWidth(1.0f);
			GL.Begin(BeginMode.Lines);
			GL.Color4(Color.DarkSlateGray);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X, wp.Y + Size.Y);
			GL.Vertex2(wp.X, wp.Y);
			GL.Vertex2(wp.X + Size.X, wp.Y);
			GL.End();
			
			float tx = wp.X + Size.X/2 - TextCache.Width/2;
			// Example: Size.Y 40 and cache height 20 give ty = wp.Y + 20 - 5 = wp.Y + 15.
			float ty = wp.Y + Size.Y/2 - TextCache.Height/4;

			Xeno.Core.XuiWidget.End2D();
			Xeno.Core.XenoText.XenoText.DrawText(TextCache, (int)tx, (int)ty, Color.Black);

			
		}
	}
}
