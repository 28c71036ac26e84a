using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Xeno.Core
{
	/// <summary>
	/// Rgb is the only value the 2D texture constructors set.
	/// </summary>
	public enum TextureFormat{
		Alpha = 0,
		Rgb = 1,
		Rgba = 2
	}
}
