/*
 * Describes a user preference by label code, description code and a string ValueType, with boolean
 * and string type checks. Json.NET reads and writes it through UserPreferenceJsonConverter,
 * because an interface cannot be built directly.
 */
using Newtonsoft.Json;
using System;
namespace BraraNor.Model.UserPreferences.Abstraction
{
    [JsonConverter(typeof(UserPreferenceJsonConverter))]
    public interface IUserPreference
    {
        string LabelCode { get; set; }
        string DescriptionCode { get; set; }
        string ValueType { get; set; }

        bool IsBoolean();
        bool IsString();
    }
}
