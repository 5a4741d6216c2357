using Newtonsoft.Json;
using BraraNor.Services.Abstraction;

namespace BraraNor.Model.Features
{
    /// <summary>
    /// One switchable app feature as read from JSON.
    /// </summary>
    public class AppFeature
    {
        /// <summary>
        /// The feature name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The user facing feature description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Is the feature enabled?
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }
}
