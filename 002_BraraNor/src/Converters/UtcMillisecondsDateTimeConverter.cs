/*
 * Converts DateTime and nullable DateTime values to and from JSON as Unix milliseconds; writing
 * shifts the value to UTC first, and reading returns a UTC date.
 */
using System;
using Newtonsoft.Json;

namespace BraraNor.Converters
{
    /// <summary>
    /// Writes dates as milliseconds since 1970-01-01 UTC, the form the server takes, and reads them
    /// back as UTC dates.
    /// </summary>
    public class UtcMillisecondsDateTimeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A value whose kind is Local or Unspecified is treated as local time. For example,
            // 1970-01-01 01:00 local at UTC+1 is written as 0.
            writer.WriteValue(new DateTimeOffset(((DateTime)value).ToUniversalTime()).ToUnixTimeMilliseconds());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null becomes null for a nullable target and DateTime.MinValue for a plain
                // DateTime.
                return objectType == typeof(DateTime?) ? (object)null : DateTime.MinValue;
            }

            return DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(reader.Value)).UtcDateTime;
        }
    }
}
