/*
 * Generic user preference holding a typed default, label and description codes, and a value-type
 * string. IsBoolean and IsString compare that string case-sensitively against "boolean" and
 * "string". The attribute routes its JSON reading through UserPreferenceJsonConverter, which picks
 * the concrete subclass from valueType.
 */
using Newtonsoft.Json;
using System;
using BraraNor.Model.UserPreferences.Abstraction;

namespace BraraNor.Model.UserPreferences
{
    [JsonConverter(typeof(UserPreferenceJsonConverter))]
    public class UserPreference<T> : IUserPreference
    {
        [JsonProperty("defaultValue")]
        public virtual T DefaultValue { get; set; }
        [JsonProperty("labelCode")]
        public string LabelCode { get; set; }
        [JsonProperty("descriptionCode")]
        public string DescriptionCode { get; set; }
        [JsonProperty("valueType")]
        public string ValueType { get; set; }

        public bool IsBoolean()
        {
            return ValueType == "boolean";
        }
        public bool IsString()
        {
            return ValueType == "string";
        }
    }
}
