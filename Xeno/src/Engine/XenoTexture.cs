/*
 * A base texture type: an int handle and a size, with Bind and Unbind on a texture unit that do
 * nothing unless overridden.
 */
namespace Xeno.Core
{
    public class XenoTexture
    {
        public int Texture;
        public int Width { get; set; }
        public int Height { get; set; }
        public TextureFormat Format { get; set; }

        public virtual void Bind(int texunit) { }
        public virtual void Unbind(int texunit) { }
    }
}
