/*
 * Accepted valueType strings, matched by the switch in UserPreferenceJsonConverter.
 */
using System;
using Newtonsoft.Json;

namespace BraraNor.Model.UserPreferences
{
    public class UserPreferenceDataType
    {
        public const string Boolean = "boolean";
        public const string String = "string";
    }
}
