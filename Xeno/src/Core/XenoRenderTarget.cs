/*
 * Wraps an OpenGL framebuffer object that textures can be attached to as color or depth targets. A
 * static Bound field, shared across all instances, records which target is currently bound, and
 * Bind and Unbind log an error when that bookkeeping is violated but still go ahead. Attach
 * methods act on whatever framebuffer is bound, so callers bind first, attach, then unbind to
 * return to the default framebuffer.
 */
using System;
using OpenTK.Graphics.OpenGL; 

namespace Xeno.Core
{
    public class XenoRenderTarget
    {
        private static XenoRenderTarget bound; 
        public static XenoRenderTarget Bound {
            get { return bound; }
            set { bound = value; }
        } 
        static XenoRenderTarget() {
            Bound = null; 
        }

        /// <summary>
        /// Set by AttachTexture; the as cast leaves it null when the texture is not a
        /// XenoTexture2D.
        /// </summary>
        public XenoTexture2D Attached; 


        private int buffer;
        public int Buffer {
            get { return buffer; }
            private set { buffer = value; }
        }
        
        public XenoRenderTarget() {
            int target = 0;
            GL.GenFramebuffers(1, out target);
            Buffer = target;
        }

        public void Bind() {
            if (Bound != null) {
                // Only logs; the code below still replaces Bound and binds this framebuffer.
                XenoDebug.LogError("Attempt to bind more than one rendertarget at once, this is not yet supported on modern gpus.", "XenoRenderTarget.Bind()"); 
            }
            Bound = this;  
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, Buffer); 
        }

        public void Unbind() {
            if (Bound != this) {
                XenoDebug.LogError("Attempt to unbind unbound render target. This isn't support, and is quite silly. Go sit in the corner and think bout what you done. :) ", "XenoRenderTarget.Unbind"); 
            }
            Bound = null; 
            // Binding 0 restores the default window framebuffer.
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
        }
    
        /// <summary>
        /// Works on the currently bound framebuffer, so Bind must come first; after attaching it
        /// checks completeness and clears the new color target.
        /// </summary>
        public void AttachTexture(XenoTexture texture) {
            GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0,  TextureTarget.Texture2D,
                                    texture.Texture,0);
            this.CheckStatus(); 
            GL.Clear(ClearBufferMask.ColorBufferBit); 

            Attached = texture as XenoTexture2D;  
        }

        public void AttachDepth(XenoTexture texture) {
            GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment, TextureTarget.Texture2D, texture.Texture,0); 
            this.CheckStatus(); 
            GL.Clear(ClearBufferMask.DepthBufferBit); 
        }

        public void CheckStatus() {
            FramebufferErrorCode code = GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer); 
            if (code != FramebufferErrorCode.FramebufferComplete) {
                XenoDebug.LogError("FrameBuffer:  " + code.ToString(), "XenoRenderTarget.CheckStatus"); 
            }
        }
    }
}
