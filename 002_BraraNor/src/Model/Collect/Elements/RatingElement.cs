/*
 * A single-select list that also carries a numeric min and max, a weight, a flag marking it as a
 * score element child, and a parent id.
 */
using Newtonsoft.Json;

namespace BraraNor.Model.Collect.Elements
{
    public class RatingElement : SingleSelectListElement
    {
        [JsonProperty("max")]
        public double Max { get; set; }

        [JsonProperty("min")]
        public double Min { get; set; }

        [JsonProperty("weight")]
        public double Weight { get; set; }

        [JsonProperty("scoreElementChild")]
        public bool ScoreElementChild { get; set; }

        [JsonProperty("parentId")]
        public string ParentId { get; set; }
    }
}
