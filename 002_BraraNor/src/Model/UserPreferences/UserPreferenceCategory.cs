/*
 * Named group of preferences keyed by string. The values are typed as IUserPreference, which
 * UserPreferenceJsonConverter claims, so each is read as a concrete subclass.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BraraNor.Model.UserPreferences.Abstraction;

namespace BraraNor.Model.UserPreferences
{
    public class UserPreferenceCategory
    {
        [JsonProperty("labelCode")]
        public string LabelCode { get; set; }
        [JsonProperty("preferences")]
        public Dictionary<string, IUserPreference> Preferences { get; set; }
    }
}
