using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using Xeno.Module;

namespace Xeno.Filter
{
    /// <summary>
    /// A post filter on a graph. Render hands DoRender the frame to work on in FrameBuffer and
    /// returns what DoRender gives back.
    /// </summary>
    public class XenoFilter
    {
        // Graph passes carry a depth attachment; buffer passes have none, so that no depth
        // texture of another size narrows them.
        private static XenoRenderTarget GraphTarget;
        private static XenoRenderTarget Target;
        private static XenoMaterial BlurMat;

        private XenoTexture2D ownFrame;
        private XenoTextureDepth frameDepth;

        /// <summary>
        /// Set: the graph is drawn into FrameBuffer before DoRender. Unset: the previous filter's
        /// Output is the FrameBuffer (the first filter of a graph always gets the drawn graph).
        /// </summary>
        public bool NeedsFrame { get; set; }
        public XenoMaterial FrameMat { get; set; }
        public XenoGraph ActualGraph { get; set; }
        public XenoTexture2D FrameBuffer { get; set; }
        public XenoTexture2D Output { get; set; }
        public XenoTexture2D WhiteMap { get; set; }

        public XenoFilter(int res)
        {
            if (Target == null)
            {
                GraphTarget = new XenoRenderTarget();
                Target = new XenoRenderTarget();
                BlurMat = new XenoMaterial("XenoFilter_Blur", XenoMaterial.MaterialFlags.X2D);
                BlurMat.Effect = new XenoEffect("", "Content/Shader/XenoMaterial_Blur.fragment");
            }
            NeedsFrame = false;
            ownFrame = FrameBuffer = new XenoTexture2D(res, res);
            frameDepth = new XenoTextureDepth(res, res);
            Output = new XenoTexture2D(res, res);
            WhiteMap = new XenoTexture2D(res, res);
            GL.PushAttrib(AttribMask.ColorBufferBit);
            GL.ClearColor(1.0f, 1.0f, 1.0f, 1.0f);
            Target.Bind();
            Target.AttachTexture(WhiteMap);
            Target.Unbind();
            GL.PopAttrib();
        }

        /// <summary>
        /// previous is the Output of the filter before this one on the graph, null for the first.
        /// </summary>
        public XenoTexture2D Render(XenoTexture2D previous)
        {
            if (NeedsFrame || previous == null)
            {
                FrameBuffer = ownFrame;
                GraphToBuffer(FrameBuffer, frameDepth, ActualGraph, null);
            }
            else
                FrameBuffer = previous;
            return DoRender();
        }

        public virtual XenoTexture2D DoRender()
        {
            return FrameBuffer;
        }

        /// <summary>
        /// Draws the graph with its own lights into whatever is bound.
        /// </summary>
        public static void DrawGraph(XenoGraph graph)
        {
            List<XenoNode> lights = XenoCore.LightList;
            XenoCore.LightList = graph.RootNode.AllWithType(typeof(XenoMod_Light), null);
            graph.RootNode.PerformRender();
            XenoCore.LightList = lights;
        }

        /// <summary>
        /// The graph from the view camera into color and depth; a material given here draws every
        /// mesh for this pass only.
        /// </summary>
        public void GraphToBuffer(XenoTexture2D color, XenoTexture depth, XenoGraph graph, XenoMaterial material)
        {
            List<XenoNode> meshes = graph.RootNode.AllWithType(typeof(XenoMeshRenderer), null);
            List<XenoMaterial> own = new List<XenoMaterial>();
            foreach (XenoNode node in meshes)
            {
                own.Add(node.MeshRenderer.Material);
                if (material != null)
                    node.MeshRenderer.Material = material;
            }

            GL.PushAttrib(AttribMask.AllAttribBits);
            GraphTarget.Bind();
            GL.Disable(EnableCap.ScissorTest);
            GL.DepthMask(true);
            GraphTarget.AttachTexture(color);
            GraphTarget.AttachDepth(depth);
            GL.Viewport(0, 0, color.Width, color.Height);
            GL.Enable(EnableCap.DepthTest);
            DrawGraph(graph);
            GraphTarget.Unbind();
            GL.PopAttrib();

            for (int i = 0; i < meshes.Count; i++)
                meshes[i].MeshRenderer.Material = own[i];
        }

        /// <summary>
        /// src through the material's effect into dst: src as its DiffuseMap on unit 0 and, where
        /// set, its NormalMap on unit 1 (sampler MaterialNormalMap).
        /// </summary>
        public void BufferToBuffer(XenoTexture2D src, XenoTexture2D dst, XenoMaterial material)
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            Target.Bind();
            GL.Disable(EnableCap.ScissorTest);
            Target.AttachTexture(dst);
            GL.Viewport(0, 0, dst.Width, dst.Height);
            GL.Disable(EnableCap.DepthTest);
            GL.Disable(EnableCap.Blend);
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();

            material.DiffuseMap = src;
            material.Bind();
            if (material.NormalMap != null)
            {
                GL.ActiveTexture(TextureUnit.Texture1);
                material.NormalMap.Bind(1);
                GL.ActiveTexture(TextureUnit.Texture0);
                material.Effect.SetInt("MaterialNormalMap", 1);
            }

            GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0, 0); GL.Vertex2(-1, -1);
            GL.TexCoord2(1, 0); GL.Vertex2(1, -1);
            GL.TexCoord2(1, 1); GL.Vertex2(1, 1);
            GL.TexCoord2(0, 1); GL.Vertex2(-1, 1);
            GL.End();

            if (material.NormalMap != null)
            {
                GL.ActiveTexture(TextureUnit.Texture1);
                material.NormalMap.Unbind(1);
                GL.ActiveTexture(TextureUnit.Texture0);
            }
            material.Unbind();

            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
            Target.Unbind();
            GL.PopAttrib();
        }

        /// <summary>
        /// src blurred into dst, each pixel as much as amount says there: white fully, black not
        /// at all.
        /// </summary>
        public void BlurBuffer(XenoTexture2D src, XenoTexture2D amount, XenoTexture2D dst)
        {
            BlurMat.Bind();
            BlurMat.Effect.SetVec2("TexelSize", new Vector2(1.0f / src.Width, 1.0f / src.Height));
            BlurMat.Unbind();
            BlurMat.NormalMap = amount;
            BufferToBuffer(src, dst, BlurMat);
        }
    }
}
