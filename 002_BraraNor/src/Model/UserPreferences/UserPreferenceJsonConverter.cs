/*
 * Read-only converter that builds a BooleanUserPreference or a StringUserPreference according to
 * the JSON object's valueType field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using BraraNor.Model.UserPreferences.Abstraction;

namespace BraraNor.Model.UserPreferences
{
    public class UserPreferenceJsonConverter : JsonConverter
    {
        public override bool CanWrite
        {
            // False makes Json.NET use its default serialization, so Json.NET does not call
            // WriteJson.
            get { return false; }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanConvert(Type objectType)
        {
            var type = typeof(IUserPreference);
            // Matches the interface type exactly, for example the values of a category's
            // Preferences dictionary.
            return objectType == type;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }

        public override object ReadJson(JsonReader reader, Type objectType,
                                        object existingValue, JsonSerializer serializer)
        {
            // The whole object is loaded first so valueType can be read before the class to build
            // is chosen.
            var jsonObject = JObject.Load(reader);

            object userPreference = null;

            switch (jsonObject["valueType"].Value<string>())
            {
                case UserPreferenceDataType.Boolean:
                    {
                        userPreference = new BooleanUserPreference();
                    }
                    break;
                case UserPreferenceDataType.String:
                    {
                        userPreference = new StringUserPreference();
                    }
                    break;
                default:
                    // Any valueType other than "boolean" or "string" stops reading here.
                    throw new NotImplementedException("Only 'boolean' and 'string' supported for 'valueType'.");
            }

            // A new reader over the loaded object is needed because the original reader has
            // already been consumed. Populate then fills the chosen instance's properties.
            serializer.Populate(jsonObject.CreateReader(), userPreference);

            return userPreference;
        }
    }
}
