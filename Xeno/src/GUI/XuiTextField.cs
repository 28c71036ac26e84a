using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using OpenTK.Input;
using Xeno.Core;
using Xeno.Core.XenoText;

namespace Xeno.GUI
{
	#region XuiTextField
	/// <summary>
	/// A textbox widget for GUI layouts.
	/// </summary>
	public class XuiTextField : XuiWidget
	{
		[XenoProp("Hint", typeof(string))]
		public string Hint { get; set; }
		[XenoProp("Text", typeof(string))]
		public string Text
		{ 
			// Cache is rebuilt only when the assigned string differs, so setting the same text
			// again keeps the existing cache.
			get { return mText; }
			set
			{
				if (mText != value)
				{
					// Recreate the precache.
					Cache = XenoText.CreateText(value);
				}
				mText = value;
			}
		}
		[XenoProp("TickRate", typeof(int))]
		public int TickRate { get; set; }

		public XenoTextCache Cache { get; set; }
		public int ActiveIndex { get; set; }
		private bool TickOn = true;
		private int NextTick = 0;
		public int NextStroke = 0;

		public int _KeyDown = -1;
		public bool[] KeyIn = new bool[255];

		public XuiTextField(Vector2 size, string hint)
			: base(size)
		{
			// Initial setup.
			Text = "";
			Hint = hint;
			TickRate = 250;
			Text = String.Empty;
			ActiveIndex = 0;
		}
		public void KeyDown(Key key)
		{
			AddKey(key);
			// The first stroke of a held key is followed by a one second pause before repeats
			// begin.
			NextStroke = Environment.TickCount + 1000;
		}
		public void KeyUp(Key key)
		{
		}
		public void KeyPress(Key key)
		{
			// Repeats fire only while a key stays held, at most once every 250 ms after the
			// initial delay.
			if (Environment.TickCount > NextStroke)
			{
				AddKey(key);
				NextStroke = Environment.TickCount + 250;
			}
		}
		public void AddKey(Key key)
		{
			switch (key)
			{
				case Key.BackSpace:
					if (Text.Length > 0)
					{
						Text = Text.Substring(0, Text.Length - 1);
						ActiveIndex--;
					}
					break;
				default:
					// Letters, digits and space give their character; other keys give nothing.
					string ch = key >= Key.A && key <= Key.Z ? key.ToString()
						: key >= Key.Number0 && key <= Key.Number9 ? ((int)(key - Key.Number0)).ToString()
						: key >= Key.Keypad0 && key <= Key.Keypad9 ? ((int)(key - Key.Keypad0)).ToString()
						: key == Key.Space ? " " : "";
					if (ch == "")
						break;
					// An empty box takes the character as its whole text and resets the cursor
					// index to one.
					if (Text.Length == 0)
					{
						Text = ch;
						ActiveIndex = 1;
					}
					else
					{
						Text += ch;
						ActiveIndex++;
					}
					break;
			}
			
		}
		string mText;
		public static XuiTextField Active = null;
		public override void DoUpdate()
		{
			// Test keyboard state.
			bool[] keys = new bool[255];
			// Scans key codes 1 to 253; codes 0 and 254 are never read and stay false.
			for (int i = 1; i < 254; i++)
			{
				if (XenoInput.IsKeyDown((Key)i))
				{
					keys[i] = true;
				}
				else { keys[i] = false; }
				// Only the active field takes the keys.
				if (Active != this)
					continue;
 
				// A key down now but not in the last frame is a new stroke; one held across frames
				// counts as a repeat.
				if (keys[i])
				{
					if (!KeyIn[i])
					{
						KeyDown((Key)i);
					}
					else
					{
						KeyPress((Key)i);
					}
				}
				else
				{
					if (KeyIn[i])
					{
						KeyUp((Key)i);
					}
				}
			}
			// The new array replaces the old one, so next frame compares against this frame's
			// state.
			KeyIn = keys;

			// Read the mouse state.
			float mousex = XenoInput.MouseX();
			float mousey = XenoInput.MouseY();
			bool click = XenoInput.IsMouseDown(MouseButton.Left);
			Vector3 wp = Attached.WorldPosition;

			// Test if this object is hovered by mouse.
			if (mousex >= wp.X && mousex <= wp.X + Size.X)
			{
				if (mousey >= wp.Y && mousey <= wp.Y + Size.Y)
				{
					if (click)
					{
						// Clicking inside the bounds makes this the one active field; clicking
						// elsewhere never clears it.
						Active = this;
					}
				}
			}

			// Update the blink.
			if (Active == this)
			{
				// The cursor only toggles while this field is active, flipping every TickRate
				// milliseconds.
				if (Environment.TickCount > NextTick)
				{
					if (TickOn)
					{
						TickOn = false;
					}
					else { TickOn = true; }
					NextTick = Environment.TickCount + TickRate;
				}
			}
		}

        public override void DoRender()
        {
			Vector3 vp = Attached.WorldPosition;

			// Draw a rectangle background.
			Xeno.Core.XuiWidget.Begin2D();
			GL.Color4(Color.Beige);
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(vp.X, vp.Y);
			GL.Vertex2(vp.X + Size.X, vp.Y);
			GL.Color4(Color.White);
			GL.Vertex2(vp.X + Size.X, vp.Y + Size.Y);
			GL.Vertex2(vp.X, vp.Y + Size.Y);
			GL.End();

			// Get the current text width.
			float tw = 0;
			// An empty text leaves the cursor at the left edge instead of reading the cache width.
			if (Text.Length > 0)
			{
				tw = Cache.Width;
			}
			else { }
			// The text starts 10 pixels in, so the cursor stands at its end.
			float xx = 10 + tw;

			// Cursor colorfill.
			GL.Color4(Color.Black);
			if (TickOn)
			{
				GL.Begin(BeginMode.Lines);
				GL.Vertex2(vp.X + xx, vp.Y);
				GL.Vertex2(vp.X + xx, vp.Y + Size.Y);

				GL.End();
			}
			Xeno.Core.XuiWidget.End2D();
			// Show the text.
			XenoText.DrawText(Cache, (int)vp.X + 10, (int)vp.Y, Color.DarkRed);
        }
    }
	#endregion
}
