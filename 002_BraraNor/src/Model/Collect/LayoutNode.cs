/*
 * Recursive layout tree in which each node names an element id and may hold child nodes.
 */
using Newtonsoft.Json;

namespace BraraNor.Model.Collect
{
    public class LayoutNode
    {
        [JsonProperty("elementId")]
        public string ElementId { get; set; }
        [JsonProperty("children")]
        public LayoutNode[] Children { get; set; }
    }
}
