/*
 * Generic base for typed responses, holding an element id, a value of type T and an input control
 * tag. Derived classes such as TextResponse fix that tag in their constructors, and JSON
 * conversion goes through FormResponseConverter.
 */
using Newtonsoft.Json;
using BraraNor.Model.Collect.Serialization;

namespace BraraNor.Model.Collect.Responses
{
    [JsonConverter(typeof(FormResponseConverter))]
    public abstract class FormResponse<T> : IFormResponse
    {
        protected FormResponse()
        {
        }

        protected FormResponse(string elementId, T value)
        {
            ElementId = elementId;
            Value = value;
        }

        [JsonProperty("elementId")]
        public string ElementId { get; set; }
        /// <summary>
        /// Virtual so a subclass can redeclare it with extra attributes, as DateTimeResponse does.
        /// </summary>
        [JsonProperty("value")]
        public virtual T Value { get; set; }
        [JsonProperty("inputControl")]
        public string InputControl { get; set; }
    }
}
