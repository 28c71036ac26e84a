using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Xeno.Core
{
	/// <summary>
	/// A file gives a 2D texture Rgb; a bitmap or an empty texture gives it Rgba.
	/// </summary>
	public enum TextureFormat{
		Alpha = 0,
		Rgb = 1,
		Rgba = 2
	}
}
