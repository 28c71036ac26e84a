namespace Xeno.Engine
{
    public class XenoGraph
    {
        public string Name { get; set; }
        /// <summary>
        /// Each graph creates a node named "Scene_Root" in the static NodeMap, so a second graph
        /// throws on the duplicate key.
        /// </summary>
        public XenoNode RootNode { get; set; }

        public XenoGraph()
        {
            Name = "XenoGraph";
            RootNode = new XenoNode("Scene_Root");
        }

        public XenoGraph(string name)
        {
            Name = name;
            RootNode = new XenoNode("Scene_Root");
        }
    }
}
