/*
 * Makes OpenGL 2D textures from a caller's bitmap, from an image file, or as an empty
 * width-by-height image for a render target. Each constructor creates a texture name, sets
 * filtering, uploads with TexImage2D, records Width, Height and Format on the base XenoTexture,
 * then binds texture 0 so later GL calls leave it alone. Bind and Unbind switch 2D texturing and
 * this texture's binding on and off around drawing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Xeno.Core
{
	
	public class XenoTexture2D : XenoTexture
	{
		/// <summary>
		/// Uses linear filtering and no mipmaps. Replace makes the texel colour replace the
		/// fragment colour. The bitmap is unlocked but not disposed, so the caller still owns it.
		/// </summary>
		public XenoTexture2D(Bitmap bitmap)
		{
			// The bitmap is locked as 32-bit ARGB, which System.Drawing keeps in BGRA order, so the
			// pixel data matches the Bgra/UnsignedByte upload below and keeps its alpha.
			BitmapData bitmapData =  bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
			                                    ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			
			GL.Enable(EnableCap.Texture2D);
			GL.GenTextures(1, out this.Texture);
			GL.BindTexture(TextureTarget.Texture2D, this.Texture);
			GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (float)TextureEnvMode.Replace);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Linear);
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bitmap.Width, bitmap.Height, 
			              0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bitmapData.Scan0);
			
			this.Width = bitmap.Width;
			this.Height = bitmap.Height;
			this.Format = TextureFormat.Rgba;
			
			// Unlocking waits until TexImage2D has read the pixels at Scan0.
			bitmap.UnlockBits(bitmapData);
			
			GL.BindTexture(TextureTarget.Texture2D, 0);
			GL.Disable(EnableCap.Texture2D);
			
		}
		
		/// <summary>
		/// An empty colour texture to draw into through a XenoRenderTarget.
		/// </summary>
		public XenoTexture2D(int width, int height)
		{
			// ClampToEdge below keeps linear filtering at the borders from blending in texels from
			// the opposite edge.
			GL.GenTextures(1, out this.Texture);
			GL.BindTexture(TextureTarget.Texture2D, this.Texture);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (float)TextureWrapMode.ClampToEdge);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (float)TextureWrapMode.ClampToEdge);
			// IntPtr.Zero reserves storage without pixel data, so its contents are undefined until
			// something is rendered into it.
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, width, height,
			              0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, System.IntPtr.Zero);
			this.Width = width;
			this.Height = height;
			this.Format = TextureFormat.Rgba;
			GL.BindTexture(TextureTarget.Texture2D, 0);
		}

		public XenoTexture2D(string path)
		{
			// For a missing file nothing is generated and Width, Height and Format stay unset.
			if(File.Exists(path)){
				Bitmap b = new Bitmap(path);
				// Locking as 24bpp drops any alpha in the file, which is why Format is recorded as
				// Rgb even though the internal format is Rgba.
				BitmapData bitmapData =  b.LockBits(new Rectangle(0, 0, b.Width, b.Height),
				                                    ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				
				GL.Enable(EnableCap.Texture2D);
				GL.GenTextures(1, out this.Texture);
				GL.BindTexture(TextureTarget.Texture2D, this.Texture);
				// Modulate multiplies the texel colour by the fragment colour.
				GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (float)TextureEnvMode.Modulate);
				// This min filter samples mipmaps, so they are made from level 0 after the upload.
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.LinearMipmapLinear);
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Linear);
				// System.Drawing keeps 24bpp pixels in BGR order.
				GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, b.Width, b.Height, 
				              0, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, bitmapData.Scan0);
				GL.GenerateMipmap(GenerateMipmapTarget.Texture2D);
				
				this.Width = b.Width;
				this.Height = b.Height;
				this.Format = TextureFormat.Rgb;
				
				// This bitmap was made here, so it is disposed once its pixels are uploaded.
				b.UnlockBits(bitmapData);
				b.Dispose();
				
				GL.BindTexture(TextureTarget.Texture2D, 0);
				GL.Disable(EnableCap.Texture2D);
			}
		}

		/// <summary>
		/// Enables 2D texturing and binds this texture on the currently active texture unit.
		/// </summary>
		public override void Bind(int TexUnit)
		{
			GL.Enable(EnableCap.Texture2D);
			GL.BindTexture(TextureTarget.Texture2D, this.Texture);
		}

		public override void Unbind(int TexUnit)
		{
			GL.BindTexture(TextureTarget.Texture2D, 0);
			GL.Disable(EnableCap.Texture2D);
		}
	}
}
