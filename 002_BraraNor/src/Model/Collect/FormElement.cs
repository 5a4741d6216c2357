/*
 * Abstract base for form elements, holding an id, a label, an input control tag and an optional
 * required flag. The attribute hands its JSON conversion to ElementConverter.
 */
using Newtonsoft.Json;
using BraraNor.Model.Collect.Serialization;

namespace BraraNor.Model.Collect
{
    [JsonConverter(typeof(ElementConverter))]
    public abstract class FormElement : IFormElement
    {
        [JsonProperty("elementId")]
        public string ElementId { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("inputControl")]
        public string InputControl { get; set; }
        [JsonProperty("required")]
        public bool? Required { get; set; }

        /// <summary>
        /// A null Required counts as false, so only an explicit true makes the element required.
        /// </summary>
        public bool IsRequired()
        {
            if (Required.HasValue)
            {
                return Required.Value;
            }

            return false;
        }
    }
}
