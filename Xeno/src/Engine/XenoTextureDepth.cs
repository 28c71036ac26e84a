/*
 * Allocates a GL 2D texture with 24-bit depth storage and no initial data at the given size, and
 * records that size so the render target can set a matching viewport.
 */
using OpenTK.Graphics.OpenGL;

namespace Xeno.Core
{
	/// <summary>
	/// A depth texture for XenoRenderTarget.AttachDepth.
	/// </summary>
	public class XenoTextureDepth : XenoTexture
	{
		public XenoTextureDepth(int width, int height)
		{
			GL.GenTextures(1, out this.Texture);
			GL.BindTexture(TextureTarget.Texture2D, this.Texture);
			// Nearest filtering makes a sample return one stored depth rather than a blend of
			// neighbouring texels.
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.Nearest);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Nearest);
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.DepthComponent24, width, height,
			              0, PixelFormat.DepthComponent, PixelType.UnsignedInt, System.IntPtr.Zero);
			this.Width = width;
			this.Height = height;
			// Unbinding leaves no later texture call aimed at this texture by accident.
			GL.BindTexture(TextureTarget.Texture2D, 0);
		}
	}
}
