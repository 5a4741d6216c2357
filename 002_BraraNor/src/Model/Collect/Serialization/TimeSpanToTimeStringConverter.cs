/*
 * Json.NET converter that reads "h:m" or "h:m:s" text into a TimeSpan and writes TimeSpans as
 * hours and minutes.
 */
using Newtonsoft.Json;
using System;

namespace BraraNor.Model.Collect.Serialization
{
    public class TimeSpanToTimeStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts any type, so which values it handles depends on where the converter is
            // attached.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                return null;
            }

            // For example, "07:30" gives 7 h 30 min 0 s and "07:30:15" adds 15 s. Parts that fail
            // to parse become 0, and text without a colon returns null.
            var split = ((string)reader.Value).Split(':');
            if (split.Length >= 2)
            {
                int.TryParse(split[0], out var hours);
                int.TryParse(split[1], out var minutes);

                var seconds = 0;
                if (split.Length > 2)
                {
                    int.TryParse(split[2], out seconds);
                }

                return new TimeSpan(hours, minutes, seconds);
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is TimeSpan timeSpan)
            {
                // Only the hours component and the minutes are written, so 1 day 07:30:15 becomes
                // "07:30".
                writer.WriteValue(timeSpan.ToString("hh':'mm"));
            }
        }
    }
}
