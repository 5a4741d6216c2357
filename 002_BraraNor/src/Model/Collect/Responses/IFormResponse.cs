/*
 * Defines a form response by its input control and element id. The JsonConverter attribute sends
 * Json.NET deserialization through FormResponseConverter, which Json.NET needs, because it cannot
 * build an interface type on its own.
 */
using Newtonsoft.Json;
using BraraNor.Model.Collect.Serialization;

namespace BraraNor.Model.Collect.Responses
{
    [JsonConverter(typeof(FormResponseConverter))]
    public interface IFormResponse
    {
        string InputControl { get; set; }

        string ElementId { get; set; }
    }
}
