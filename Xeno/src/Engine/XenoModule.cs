/*
 * Base for components attached to a node. XenoNode.AddModule sets Attached, and the node's
 * PerformUpdate and PerformRender call the same methods here, which forward to the virtual
 * DoUpdate and DoRender that subclasses override. InvertWorld, on a node's camera module, makes
 * that node's WorldMatrix return its inverse.
 */
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Xeno.Module;

namespace Xeno.Core
{
    public class XenoModule
    {
        public string Name { get; set; }
        public string ModuleAuthor { get; set; }
        public string ModuleCopyright { get; set; }
        public string ModuleVersionString { get; set; }
        public bool InvertWorld { get; set; }
        public XenoNode Attached { get; set; }

        public XenoModule()
        {
            Name = "XenoModule";
            ModuleAuthor = "Contoso Studio";
            ModuleCopyright = "(c)Contoso Studio 2009";
            ModuleVersionString = "Unknown";
            ResetModule();
        }

        public void ResetModule()
        {
            this.InvertWorld = false;
        }

        public void PerformUpdate()
        {
            DoUpdate();
        }

        public void PerformRender()
        {
            DoRender();
        }

        public virtual void DoUpdate() { }
        public virtual void DoRender() { }
    }
}
