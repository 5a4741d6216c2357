/*
 * Preference with a boolean default, created by UserPreferenceJsonConverter for the "boolean"
 * value type.
 */
using BraraNor.Model.UserPreferences.Abstraction;

namespace BraraNor.Model.UserPreferences
{
    public class BooleanUserPreference : UserPreference<bool>
    {
        public override bool DefaultValue { get; set; }
    }
}
