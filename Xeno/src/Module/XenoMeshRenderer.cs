/*
 * Draws the attached node's mesh with OpenGL client-side arrays. It first does a depth-only pass,
 * then one colour pass per light that adds onto the last. While Sync is set, DoRender copies the
 * mesh's positions, normals, texture coordinates and triangle indices into flat arrays, and later
 * frames reuse them. GL attribute state is saved and restored around the draw.
 */
using OpenTK;
using System.Drawing;

using Xeno.Core;

using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Xeno.Module
{
	public class XenoMeshRenderer : XenoModule
	{
		/// <summary>
		/// Flat x,y,z triples, three floats per mesh vertex, built in DoRender; null until the
		/// first render.
		/// </summary>
		private float[] Vertices = null;
		private float[] Normals = null;
		private float[] Coords = null;
		private int[] Indices = null;

		XenoMaterial material = null;
		public XenoMaterial Material { get { return material; } set { material = value; } }

		bool sync = false;
		/// <summary>
		/// True means the cached arrays must be rebuilt from the mesh on the next DoRender.
		/// </summary>
		public bool Sync { get { return sync; } private set { sync = value; } }

		int List = 0;

		public XenoMeshRenderer()
			: base()
		{
			Name = "Mesh Renderer";
			ModuleAuthor = "Jane Doe";
			ModuleCopyright = "(c)Example Studio 2009/10";

			// Set Up Variables

			ResetMeshRenderer();
		}

		/// <summary>
		/// Call this after the mesh changes so the next render copies it again.
		/// </summary>
		public void ResetMeshRenderer()
		{
			Sync = true;
		}

		public override void DoUpdate()
		{
		}

		void RenderVertex(XenoVertex vertex)
		{
			// Texture coordinate, normal and colour must come before Vertex3, since Vertex3 emits
			// the vertex with the current attributes.
			GL.TexCoord3(vertex.Tex0);
			GL.Normal3(vertex.Normal);
			GL.Color4(vertex.Color);
			GL.Vertex3(vertex.Position);
		}

		public override void DoRender()
		{
			GL.PushAttrib(AttribMask.AllAttribBits);

			XenoMesh mesh = Attached.Mesh;
			XenoDebug.AssertNotNull(mesh, "XenoMod_MeshRenderer.DoRender");

			GL.Enable(EnableCap.Blend);
			GL.Disable(EnableCap.AlphaTest);
			GL.Disable(EnableCap.ScissorTest);
			GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

			GL.MatrixMode(MatrixMode.Projection);
			Matrix4 Projection = XenoCore.CurrentView.Camera.Projection;
			GL.LoadMatrix(ref Projection);
			GL.MatrixMode(MatrixMode.Modelview);
			Matrix4 t = Attached.WorldMatrix * XenoCore.CurrentView.WorldMatrix;

			GL.LoadMatrix(ref t);

			if (Sync)
			{
				Sync = false;
				int i = 0;
				// For example, 4 vertices give 12 floats per array, written at i = 0, 3, 6 and 9.
				Vertices = new float[mesh.Vertices.Count * 3];
				Normals = new float[mesh.Vertices.Count * 3];
				Coords = new float[mesh.Vertices.Count * 3];
				foreach (XenoVertex vertex in mesh.Vertices)
				{
					Vertices[i + 0] = vertex.Position.X;
					Vertices[i + 1] = vertex.Position.Y;
					Vertices[i + 2] = vertex.Position.Z;
					Normals[i + 0] = vertex.Normal.X;
					Normals[i + 1] = vertex.Normal.Y;
					Normals[i + 2] = vertex.Normal.Z;
                    Coords[i + 0] = vertex.Tex0.X;
                    Coords[i + 1] = vertex.Tex0.Y;
                    Coords[i + 2] = vertex.Tex0.Z;

					i += 3;
					List = 0;
				}

				// Each triangle adds three indices into the vertex arrays, so 2 triangles give 6
				// ints.
				Indices = new int[mesh.Triangles.Count * 3];
				i = 0;
				foreach (XenoTriangle triangle in mesh.Triangles)
				{
					Indices[i + 0] = triangle.V1;
					Indices[i + 1] = triangle.V2;
					Indices[i + 2] = triangle.V3;
					i += 3;
				}
			}

			GL.EnableClientState(EnableCap.VertexArray);
			GL.EnableClientState(EnableCap.TextureCoordArray);
			GL.EnableClientState(EnableCap.NormalArray);
			GL.VertexPointer(3, VertexPointerType.Float, 0, Vertices);
			GL.NormalPointer(NormalPointerType.Float, 0, Normals);
			GL.TexCoordPointer(3, TexCoordPointerType.Float, 0, Coords);

			// Z Pass: depth only, no colour

			bool first = true;
			GL.DepthMask(true);
			GL.DepthFunc(DepthFunction.Lequal);
			GL.ColorMask(false, false, false, false);
			DrawMesh();
			GL.ColorMask(true, true, true, true);
			// With depth already laid down, Equal lets each light pass shade only the nearest
			// surface.
			GL.DepthFunc(DepthFunction.Equal);

			foreach (XenoNode light in XenoCore.LightList)
			{
				XenoCore.CurrentLight = light;
				Material.Bind();

				DrawMesh();
				
				Material.Unbind();

				// The first light blends by source alpha over what is behind; every later light
				// uses One, One so its light adds on.
				if (first)
				{
					GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.One);
					first = false;
				}
			}

			// PopAttrib does not restore client array state, so the arrays are switched off here.
			GL.DisableClientState(EnableCap.VertexArray);
			GL.DisableClientState(EnableCap.NormalArray);
			GL.DisableClientState(EnableCap.TextureCoordArray);

			GL.DepthFunc(DepthFunction.Lequal);
			GL.Disable(EnableCap.Blend);

			DrawBounds(mesh.BoundingBox);

			GL.PopAttrib();
		}

		/// <summary>
		/// Draws three lines from bb[0], one along each of x, y and z, to bb[1]'s coordinate on
		/// that axis. For example, (0,0,0) and (2,3,4) give (2,0,0), (0,3,0) and (0,0,4).
		/// </summary>
		public static void DrawBounds(Vector3[] bb)
		{
			GL.Color4(Color.White);
			GL.LineWidth(4);
			GL.Begin(BeginMode.Lines);
			GL.Vertex3(bb[0]);
			GL.Vertex3(new Vector3(bb[1].X, bb[0].Y, bb[0].Z));
			GL.Vertex3(bb[0]);
			GL.Vertex3(new Vector3(bb[0].X, bb[1].Y, bb[0].Z));
			GL.Vertex3(bb[0]);
			GL.Vertex3(new Vector3(bb[0].X, bb[0].Y, bb[1].Z));
			GL.End();
		}

		private void DrawMesh()
		{
			// Uses the array pointers set in DoRender, so those client states must be enabled.
			GL.DrawElements(BeginMode.Triangles, Indices.Length, DrawElementsType.UnsignedInt, Indices);
		}
	}
}
