/*
 * Top-level preference document mapping category keys to their UserPreferenceCategory groups.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BraraNor.Model.UserPreferences
{
    public class UserPreferenceCollection
    {
        [JsonProperty("preferenceCategories")]
        public Dictionary<string, UserPreferenceCategory> PreferenceCategories { get; set; }
    }
}
