using System.Collections.Generic;
using Xeno.Filter;

namespace Xeno.Core
{
    public class XenoGraph
    {
        public string Name { get; set; }
        /// <summary>
        /// The unnamed graph's root is "Scene_Root"; a named graph's root carries the graph's
        /// name, so each graph's root is a distinct entry in the static NodeMap.
        /// </summary>
        public XenoNode RootNode { get; set; }

        /// <summary>
        /// Post filters, applied in the order they were added where the graph is viewed.
        /// </summary>
        public List<XenoFilter> Filters { get; set; }

        public XenoGraph()
        {
            Name = "XenoGraph";
            RootNode = new XenoNode("Scene_Root");
            Filters = new List<XenoFilter>();
        }

        public XenoGraph(string name)
        {
            Name = name;
            RootNode = new XenoNode(name);
            Filters = new List<XenoFilter>();
        }
    }
}
