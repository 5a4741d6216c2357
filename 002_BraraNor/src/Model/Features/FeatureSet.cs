using System.Collections.Generic;
using Newtonsoft.Json;

namespace BraraNor.Model.Features
{
    /// <summary>
    /// Features keyed by id; a duplicate key in the JSON fails the read.
    /// </summary>
    public class FeatureSet
    {
        /// <summary>
        /// Key value store of features: feature.id => feature.data
        /// </summary>
        [JsonProperty("features")]
        public Dictionary<string, AppFeature> Features { get; set; }
    }
}
