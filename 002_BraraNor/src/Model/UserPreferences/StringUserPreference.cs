/*
 * Preference with a string default, created by UserPreferenceJsonConverter for the "string" value
 * type.
 */
using BraraNor.Model.UserPreferences.Abstraction;

namespace BraraNor.Model.UserPreferences
{
    public class StringUserPreference : UserPreference<string>
    {
        public override string DefaultValue { get; set; }
    }
}
