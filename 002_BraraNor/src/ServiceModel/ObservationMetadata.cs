/*
 * Per-field display and validation settings: display order, stickiness, separate required and
 * visible flags for safe and unsafe observations, the data type, a lookup category and an optional
 * tab order.
 */
using Newtonsoft.Json;

namespace BraraNor.ServiceModel
{
    public class ObservationMetadata
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int displayOrder { get; set; }
        public bool sticky { get; set; }
        public bool requiredForSafe { get; set; }
        public bool requiredForUnSafe { get; set; }
        public bool visibleForSafe { get; set; }
        public bool visibleForUnSafe { get; set; }
        public string code { get; set; }
        public string dataType { get; set; }
        public string lookupCategoryCode { get; set; }
        public int? tabOrder { get; set; }
    }
}
