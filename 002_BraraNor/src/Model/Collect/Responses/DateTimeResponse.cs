/*
 * Date-and-time response with a nullable value that is read and written as an ISO 8601 string and
 * tagged "dateandtime".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BraraNor.Model.Collect.Responses
{
    public class DateTimeResponse : FormResponse<DateTime?>
    {
        public DateTimeResponse()
        {
            InputControl = "dateandtime";
        }

        public DateTimeResponse(string elementId, DateTime? response)
            : base(elementId, response) 
        {
            InputControl = "dateandtime";
        }

        /// <summary>
        /// The override only adds IsoDateTimeConverter; getter and setter behave as in the base.
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeConverter))]
        [JsonProperty("value")]
        public override DateTime? Value { get; set; }
    }
}
