/*
 * Wraps an OpenGL shader program and a custom attribute that pairs a name with a type. The
 * XenoEffect constructor creates the program, compiles a vertex and/or fragment shader from files,
 * attaches them, binds the Tangent and BiNormal attribute slots and links, in that order, because
 * attribute bindings only take effect at link time. Callers then call Use, set uniforms through
 * the Set methods, draw, and call Fin. Each setter looks up the uniform location by name on every
 * call, and OpenGL applies it to whichever program is current, so Use must come first.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL; 
using System.IO; 
using System.Drawing;


namespace Xeno.Core
{
    /// <summary>
    /// Attribute carrying a name and a Type, both fixed by the constructor since the setters are
    /// private.
    /// </summary>
    public class XenoProp : Attribute
    {
        private Type type;

        public Type Type {
            get { return type; }
            private set  { type = value; }
        }
        private string name;

        public string Name {
            get { return name; }
            private set  { name = value; }
        }
        //Constructor
        public XenoProp(  string name,   Type type)
            
        {
            Type = type;
            Name = name;
        }
    }

    public class XenoEffect
    {
        
        /// <summary>
        /// OpenGL object handles; zero means no object has been created for that stage.
        /// </summary>
        private int _Geo = 0;
        private int _Vertex = 0;
        private int _Fragment = 0;
        private int _Program = 0;

        private bool hasGeo;

        public bool HasGeo {
            get { return hasGeo; }
            private set { hasGeo = value; }
        }
        private bool hasVertex;

        public bool HasVertex {
            get { return hasVertex; }
            private set { hasVertex = value; }
        }
        private bool hasFragment;

        public bool HasFragment {
            get { return hasFragment; }
            private set { hasFragment = value; }
        }

        private string vertexPath;

        public string VertexPath {
            get { return vertexPath; }
            set { vertexPath = value; }
        }
        private string fragmentPath;

        public string FragmentPath {
            get { return fragmentPath; }
            set { fragmentPath = value; }
        }

        public XenoEffect(string vertPath, string fragPath)
        {
            VertexPath = vertPath;
            FragmentPath = fragPath;

            _Program = CreateProgram();

            // An empty path skips that stage, leaving its handle at zero and its Has flag false so
            // AttachShaders leaves it out.
            if (vertPath != "")
            {
                _Vertex = CreateShader(vertPath, ShaderType.VertexShader); 
                HasVertex = true;
            }

            if(fragPath != "")
            {
                _Fragment = CreateShader(fragPath, ShaderType.FragmentShader); 
                HasFragment = true;
            }

            // No geometry shader is ever created here, so AttachShaders never attaches _Geo.
            HasGeo = false;


            AttachShaders();
            // Attribute locations come from the VertexType enum so mesh code and the shaders agree
            // on slot numbers; these must precede LinkEffect.
            GL.BindAttribLocation(_Program, (int)VertexType.Tangent, "Tangent"); 
            GL.BindAttribLocation(_Program, (int)VertexType.BiNormal, "BiNormal"); 
            LinkEffect();
            

        }

        ~XenoEffect() {
        }

        public void LinkEffect()
        {
            GL.LinkProgram(_Program);
        }

        public void AttachShaders()
        {
            if (HasGeo) GL.AttachShader(_Program, _Geo);
            if (HasVertex) GL.AttachShader(_Program, _Vertex);
            if (HasFragment) GL.AttachShader(_Program, _Fragment);
        }

        /// <summary>
        /// If the name is not an active uniform, GetUniformLocation returns -1 and OpenGL ignores
        /// the upload.
        /// </summary>
        public void SetInt(string name, int val)
        {
            GL.Uniform1(GL.GetUniformLocation(_Program, name), val);
        }

        public void SetFloat(string name, float val)
        {
            GL.Uniform1(GL.GetUniformLocation(_Program, name), val);
        }

        /// <summary>
        /// Uploads vals.Length floats, so the shader side should declare a float array at least
        /// that long.
        /// </summary>
        public void SetFloats(string name, float[] vals) {
            GL.Uniform1(GL.GetUniformLocation(_Program, name), vals.Length, vals);
        }

        public void SetVec2(string name, Vector2 val)
        {
            GL.Uniform2(GL.GetUniformLocation(_Program, name), val);
        }
        /// <summary>
        /// Flattens the vectors into X,Y pairs, so two vectors become four floats, e.g. (1,2),(3,4)
        /// becomes 1,2,3,4, and they are uploaded as a vec2 array.
        /// </summary>
        public void SetVec2s(string name, Vector2[] vals) { 
            float[] vecs = new float[vals.Length * 2];
            int i = 0; 
            foreach (var pack in vals) {
                vecs[i] = pack.X;
                vecs[i + 1] = pack.Y;
                i += 2;

            }
           // The count passed is the number of vec2 elements, vals.Length, not the number of
           // floats in vecs.
           GL.Uniform2(GL.GetUniformLocation(_Program, name), vals.Length, vecs);
            vecs = null; 
        }

        public void SetVec3(string name, Vector3 val)
        {
            GL.Uniform3(GL.GetUniformLocation(_Program, name), val);
        }

        public void SetVec4(string name, Vector4 val)
        {
            GL.Uniform4(GL.GetUniformLocation(_Program, name), val);
        }

        public void SetMat4(string name, Matrix4 val, bool transpose)
        {
            GL.UniformMatrix4(GL.GetUniformLocation(_Program, name), transpose, ref val);
        }

        /// <summary>
        /// Scales each 0 to 255 byte channel to 0 to 1, e.g. R = 128 becomes 128 / 255 ≈ 0.502, and
        /// uploads the result as a vec4.
        /// </summary>
        public void SetColor(string name, Color val)
        {
            SetVec4(name, new Vector4((float)val.R / 255, (float)val.G / 255, (float)val.B / 255, (float)val.A / 255));
        }

        public void Use()
        {
            GL.UseProgram(_Program);
        }

        /// <summary>
        /// Binding program 0 leaves no program current.
        /// </summary>
        public void Fin()
        {
            GL.UseProgram(0);
        }

        public static int CreateProgram()
        {
            return GL.CreateProgram(); 
        }

        /// <summary>
        /// Reads the whole file as GLSL source and compiles it; a missing file throws from
        /// FileStream before any compile happens.
        /// </summary>
        public static int CreateShader(string path, ShaderType type)
        {
            int target = GL.CreateShader(type);


            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (TextReader reader = new StreamReader(fileStream))
            {
                GL.ShaderSource(target, reader.ReadToEnd());
            }
            GL.CompileShader(target);

            int compileStatus;
            
            GL.GetShader(target, ShaderParameter.CompileStatus, out compileStatus);

            // A failed compile is only logged with the info log and shader type; the handle is
            // still returned and attached, so the failure next shows up at link.
            if(compileStatus == 0)
            {
                   string logtext = String.Empty;
                   GL.GetShaderInfoLog(target, out logtext);
                   XenoDebug.LogError("Effect Compile Error:" + logtext + "\nShaderType:" + type.ToString(), "XenoEffect.CreateShader");

            }
            return target; 
        }



    }
}
