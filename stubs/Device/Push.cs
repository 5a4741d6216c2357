// Stands in for the push message Play Services hands the app: the data of a `push` command as a GCM data bundle
// (every value a string, as GCM delivers them).
using System.Text.Json;
using System.Text.RegularExpressions;
using Android.OS;

namespace AndroidDevice
{
    static class Push
    {
        static readonly Regex pair = new Regex("([^\\s=]+)=(\"[^\"]*\"|\\S*)");

        /// <summary>
        /// The sender: the "from" value of the message, else "gcm".
        /// </summary>
        public static string From(string message) => Parse(message, out string from) == null ? "gcm" : from ?? "gcm";

        public static Bundle Parse(string message) => Parse(message, out _);

        /// <summary>
        /// A JSON object ({"actionItemID": 5, "title": "..."}) or key=value pairs (values with spaces in quotes).
        /// </summary>
        static Bundle Parse(string message, out string from)
        {
            from = null;
            var data = new Bundle();
            message = message.Trim();
            if (message.StartsWith("{"))
            {
                using (var json = JsonDocument.Parse(message))
                {
                    foreach (var property in json.RootElement.EnumerateObject())
                    {
                        string value = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                        Put(data, property.Name, value, ref from);
                    }
                }
                return data;
            }
            foreach (Match m in pair.Matches(message))
            {
                Put(data, m.Groups[1].Value, m.Groups[2].Value.Trim('"'), ref from);
            }
            return data;
        }

        static void Put(Bundle data, string key, string value, ref string from)
        {
            if (key == "from")
            {
                from = value;
            }
            else
            {
                data.PutString(key, value);
            }
        }
    }
}
