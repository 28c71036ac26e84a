/*
 * Wraps an OpenGL shader program built from vertex and fragment source files. The constructor
 * creates the program, compiles each stage whose path is non-empty through CreateShader, attaches
 * the stages and links. Callers then bracket drawing with Use and Fin and set uniforms in between,
 * since each setter writes to whichever program is bound.
 */
using System.IO;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;

namespace Xeno.Engine
{
	public class XenoEffect
	{
		#region Private Variables
		private int _Geo;
		private int _Vertex;
		private int _Fragment;
		private int _Program;
		#endregion

		#region Public Variables
		public bool HasGeo { get; private set; }
		public bool HasVertex { get; private set; }
		public bool HasFragment { get; private set; }
		#endregion
		
		#region Constructors/Destructor
		public XenoEffect (string vertPath, string fragPath)
		{
			// An empty path skips that stage and leaves its Has flag false, so AttachShaders
			// attaches only the stages that were compiled.
			_Program = CreateProgram ();
			if (vertPath != "") {
				_Vertex = CreateShader (vertPath, ShaderType.VertexShader);
				HasVertex = true;
			}
			if (fragPath != "") {
				_Fragment = CreateShader (fragPath, ShaderType.FragmentShader);
				HasFragment = true;
			}
			HasGeo = false;
			AttachShaders ();
			LinkEffect ();
		}
		~XenoEffect()
		{
			
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Linking must follow AttachShaders; shaders attached later take effect only after another
		/// link.
		/// </summary>
		public void LinkEffect()
		{
			GL.LinkProgram (_Program);
		}
		
		public void AttachShaders()
		{
			if (HasGeo) {
				GL.AttachShader (_Program, _Geo);
			}
			if (HasVertex) {
				GL.AttachShader (_Program, _Vertex);
			}
			if (HasFragment) {
				GL.AttachShader (_Program, _Fragment);
			}
		}
		
		/// <summary>
		/// Each setter looks the uniform up by name on every call; a name the linked program lacks
		/// gives location -1, which OpenGL silently ignores.
		/// </summary>
		public void SetInt(string name, int val)
		{	
			GL.Uniform1(GL.GetUniformLocation (_Program, name), val);
		}
		
		public void SetFloat(string name, float val)
		{	
			GL.Uniform1(GL.GetUniformLocation (_Program, name), val);
		}
		
		public void SetVec2(string name, Vector2 val)
		{
			GL.Uniform2(GL.GetUniformLocation (_Program, name), val);
		}
		
		public void SetVec3(string name, Vector3 val)
		{
			GL.Uniform3(GL.GetUniformLocation (_Program, name), val);
		}
		
		public void SetVec4(string name, Vector4 val)
		{
			GL.Uniform4(GL.GetUniformLocation (_Program, name), val);
		}
		
		public void SetMat4(string name, Matrix4 val, bool transpose)
		{
			GL.UniformMatrix4(GL.GetUniformLocation (_Program, name), transpose, ref val);
		}

		public void SetColor(string name, Color val)
		{
			// Scales each 0 to 255 byte channel into 0 to 1, so R = 128 becomes about 0.502.
			SetVec4 (name, new Vector4 (val.R / 255.0f, val.G / 255.0f, val.B / 255.0f, val.A / 255.0f));
		}
		
		public void Use()
		{
			GL.UseProgram (_Program);
		}
		
		public void Fin()
		{
			// Binding program 0 leaves no program bound.
			GL.UseProgram (0);
		}
		#endregion
		
		#region Static Methods
		public static int CreateProgram()
		{
			return GL.CreateProgram ();
		}
		
		public static int CreateShader(string path, ShaderType type)
		{
			var shader = GL.CreateShader (type);
			
			using (var fs = new FileStream (path, FileMode.Open, FileAccess.Read))
			using (TextReader tr = new StreamReader (fs)) {
				GL.ShaderSource (shader, tr.ReadToEnd ());
			}
			
			GL.CompileShader (shader);
			
			int effectStatus;
			GL.GetShader (shader, ShaderParameter.CompileStatus, out effectStatus);
			
			// A failed compile writes the info log through XenoDebug and still returns the handle,
			// so the caller gets no exception.
			if (effectStatus == 0) {
				var message = GL.GetShaderInfoLog (shader);
				XenoDebug.LogError ("Effect Compile Error:" + message + "\nShaderType:" + type.ToString (), "XenoEffect.CreateShader");
			}
			
			return shader;
		}
		#endregion
	}
}
