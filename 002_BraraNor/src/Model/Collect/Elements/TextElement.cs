/*
 * Text element with an optional maximum length, null when absent, and a string value.
 */
using Newtonsoft.Json;

namespace BraraNor.Model.Collect.Elements
{
    public class TextElement : FormElement
    {
        [JsonProperty("maxLength")]
        public int? MaxLength { get; set; }
        
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
