/*
 * Wraps one OpenGL framebuffer object so a texture can be drawn into. The constructor creates the
 * framebuffer name once, Bind makes it the current target and Unbind goes back to the default
 * framebuffer 0. AttachTexture and CheckStatus act on whichever framebuffer is bound, so Bind must
 * come first.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;

namespace Xeno.Engine
{
	public class XenoRenderTarget
	{
		public int Buffer{get; private set;}
		
		public XenoRenderTarget()
		{
			int id = 0;
			GL.GenFramebuffers(1, out id);
			this.Buffer = id;
		}
		
		public void Bind()
		{
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, this.Buffer);
		}

		public void Unbind()
		{
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
		}
		
		public void AttachTexture(XenoTexture texture)
		{
			GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, texture.Texture, 0);
			this.CheckStatus();
			// Clears colour and depth of the bound framebuffer. An incomplete framebuffer is only
			// logged, never thrown.
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

		}

		public void CheckStatus()
		{
			FramebufferErrorCode status = GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
			if(status != FramebufferErrorCode.FramebufferComplete){
				XenoDebug.LogError("FrameBuffer incomplete:" + status.ToString(), "XenoRenderTarget.CheckStatus");
			}
		}
	}
}
