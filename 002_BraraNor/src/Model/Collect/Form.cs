/*
 * Filled-in instance of a form definition for Json.NET, holding responses keyed by string, a
 * status and an ISO-formatted update timestamp. FormId is written as "mobileFormId" and dropped
 * from the JSON when null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.Model.Collect
{
    public class Form
    {
        public Form()
        {
        }
        
        /// <summary>
        /// Starts a new draft from a definition and copies only the definition's id. It also sets a
        /// fresh GUID string as FormId, an empty response dictionary, the local time from
        /// DateTime.Now, and status "DRAFT". The empty constructor leaves all of these at their
        /// defaults.
        /// </summary>
        public Form(FormDefinition formDefinition)
        {
            this.FormDefinitionId = formDefinition.FormDefinitionId;
            this.FormId = Guid.NewGuid().ToString();
            this.Responses = new Dictionary<string, IFormResponse>();

            this.ExternalUpdatedDate = DateTime.Now;
            this.Status = "DRAFT";
        }

        [JsonProperty("mobileFormId", NullValueHandling = NullValueHandling.Ignore)]
        public string FormId { get; set; }
        [JsonProperty("formDefinitionId")]
        public string FormDefinitionId { get; set; }
        [JsonProperty("externalUpdatedDate")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime ExternalUpdatedDate { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("responses")]
        public Dictionary<string, IFormResponse> Responses { get; set; }
    }
}
