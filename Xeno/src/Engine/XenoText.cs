/*
 * Draws text in two steps. CreateText rasterises a string with GDI into a bitmap and wraps its
 * texture and measured size in a XenoTextCache. DrawText draws that texture as a quad in screen
 * pixels through one shared material. Init must run first, as XenoApp.ResetEngine does, to set the
 * default 10-point sans-serif font, the measuring bitmap and the text material. Changing
 * CurrentFont affects only texts created afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Xeno.Core.XenoText
{
    public class XenoTextCache
    {
        public XenoTexture2D Visual { get; set; }
        /// <summary>
        /// Width and Height hold the measured size, which is 0 for an empty string even though its
        /// bitmap is 1 by 1.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }

        public XenoTextCache(Bitmap bitmap, int width, int height)
        {
            Visual = new XenoTexture2D(bitmap);
            Width = width;
            Height = height;
        }
    }

    public class XenoText
    {
        /// <summary>
        /// Used only to get a Graphics for measuring; its 512x512 size does not limit the text
        /// size.
        /// </summary>
        private static Bitmap TmpMap;
        private static XenoMaterial TextMat;
        private static XenoEffect TextEffect;

        public static Font CurrentFont { get; set; }

        public static void Init()
        {
            XenoText.SetFont(FontFamily.GenericSansSerif, 10);
            TmpMap = new Bitmap(512, 512);
            TextMat = new XenoMaterial("DefaultTextMaterial");
            TextEffect = new XenoEffect("", "Content/Shader/XenoMaterial_Text.fragment");
            // The text effect replaces the directional-light effect that the material got from
            // ResetMaterial.
            TextMat.Effect = TextEffect;
        }

        public static void SetFont(FontFamily family, int size)
        {
            // The Font(FontFamily, float) constructor takes the size in points.
            CurrentFont = new Font(family, size);
        }

        /// <summary>
        /// Renders the string once into a texture so it can be redrawn each frame without measuring
        /// again. It is measured by TextRenderer, which draws it, so no glyph is cut off.
        /// </summary>
        public static XenoTextCache CreateText(string text)
        {
            Graphics g = Graphics.FromImage(TmpMap);
            SizeF dim = TextRenderer.MeasureText(g, text, CurrentFont);

            // An empty string measures to zero, and Bitmap throws for a zero dimension.
            Bitmap bitmap = new Bitmap(System.Math.Max(1, (int)dim.Width), System.Math.Max(1, (int)dim.Height));
            Graphics g2 = Graphics.FromImage(bitmap);

            g2.SmoothingMode = SmoothingMode.AntiAlias;
            g2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // White text on a transparent background, so DrawText can tint it to any colour.
            g2.Clear(Color.Transparent);
            TextRenderer.DrawText(g2, text, CurrentFont, new Point(0, 0), Color.White);

            XenoTextCache texRet = new XenoTextCache(bitmap, (int)dim.Width, (int)dim.Height);
            bitmap.Dispose();

            g.Dispose();
            g2.Dispose();

            return texRet;
        }

        public static void DrawText(XenoTextCache cache, int x, int y, Color color)
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // This is the same top-left-origin pixel projection as XuiWidget.Begin2D.
            Matrix4 mat = Matrix4.CreateOrthographicOffCenter(0.0f, XenoCore.DisplayWidth, XenoCore.DisplayHeight, 0.0f, 0.0f, 2.0f);
            GL.LoadMatrix(ref mat);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            // Blending lets the transparent parts of the texture show what lies behind.
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Disable(EnableCap.AlphaTest);
            GL.Disable(EnableCap.ScissorTest);
            GL.Color4(color);

            TextMat.DiffuseMap = cache.Visual;
            // Bytes are mapped to 0..1, so (255,128,0,255) becomes (1, 0.502, 0, 1).
            TextMat.DiffuseColor = new Vector4(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, color.A / 255.0f);
            TextMat.Bind();

            // Texture corner (0,0) goes on pixel (x,y), and the quad spans cache.Width by
            // cache.Height pixels.
            GL.Begin(BeginMode.Quads);
                GL.TexCoord2(0, 0);
                GL.Vertex2(x, y);

                GL.TexCoord2(1, 0);
                GL.Vertex2(x + cache.Width, y);
            
                GL.TexCoord2(1, 1);
                GL.Vertex2(x + cache.Width, y + cache.Height);

                GL.TexCoord2(0, 1);
                GL.Vertex2(x, y + cache.Height);
            GL.End();

            TextMat.Unbind();

            // This restores the blend, test and colour state that was pushed at the start.
            GL.PopAttrib();
        }
    }
}
