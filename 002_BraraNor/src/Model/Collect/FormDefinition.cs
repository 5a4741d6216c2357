/*
 * Form definition as read from JSON, with elements keyed by string, a layout tree, tags, a type,
 * and a catch-all for unmapped fields. Elements and Layout are skipped on write when null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraraNor.Model.Collect
{
    public class FormDefinition
    {
        [JsonProperty("formDefinitionId")]
        public string FormDefinitionId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("elements", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, FormElement> Elements { get; set; }
        [JsonProperty("layout", NullValueHandling = NullValueHandling.Ignore)]
        public LayoutNode[] Layout { get; set; }
        [JsonProperty("tags")]
        public HashSet<string> Tags { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Json.NET stores every incoming property with no matching member here and writes them
        /// back on serialization, so unknown fields survive a round trip.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, JToken> Properties { get; set; }
    }
}
