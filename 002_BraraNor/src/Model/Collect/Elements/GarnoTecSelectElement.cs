using Newtonsoft.Json;

namespace BraraNor.Model.Collect.Elements
{
    /// <summary>
    /// Picker over entities; Entity takes a GarnoTecEntityType value.
    /// </summary>
    public class GarnoTecSelectElement : FormElement
    {
        [JsonProperty("entity")]
        public string Entity { get; set; }

        [JsonProperty("parentId")]
        public string ParentId { get; set; }
    }
}
