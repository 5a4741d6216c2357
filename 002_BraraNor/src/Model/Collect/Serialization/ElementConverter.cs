/*
 * Builds a form element whose concrete class is picked from its "inputControl" string, for
 * Json.NET properties declared as FormElement. ReadJson buffers the whole object first, so the
 * discriminator can sit anywhere among the properties. It then creates the matching subclass and
 * lets the serializer fill it from the buffered data. Writing falls back to Json.NET's default
 * serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraraNor.Model.Collect;
using BraraNor.Model.Collect.Elements;
using System;

namespace BraraNor.Model.Collect.Serialization
{
    public class ElementConverter : JsonConverter
    {
        private const String InputControlPropertyName = "inputControl";

        /// <summary>
        /// Returning false makes Json.NET skip this converter when serializing, so the serializer
        /// never calls WriteJson.
        /// </summary>
        public override Boolean CanWrite
        {
            get { return false; }
        }

        public override Boolean CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Only an exact match counts. Subclasses such as TextElement are not handled here, which
        /// keeps the Populate call below from re-entering this converter.
        /// </summary>
        public override Boolean CanConvert(Type objectType)
        {
            return objectType == typeof(FormElement);
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            var jObject = JObject.Load(reader);
            FormElement formElement = null;

            // The match is case-sensitive, so "Text" reaches the default branch.
            var inputControlType = jObject[InputControlPropertyName].Value<String>();

            switch (inputControlType)
            {
                case "rating":
                    formElement = new RatingElement();
                    break;

                case "date":
                    formElement = new DateElement();
                    break;

                case "dateandtime":
                    formElement = new DateTimeElement();
                    break;

                case "multiselect":
                    formElement = new MultiSelectListElement();
                    break;

                case "snt_multi_select":
                    formElement = new GarnoTecMultiSelectElement();
                    break;
                case "snt_select":
                    formElement = new GarnoTecSelectElement();
                    break;
                case "singleselect":
                    formElement = new SingleSelectListElement();
                    break;

                case "text":
                    formElement = new TextElement();
                    break;

                case "textarea":
                    formElement = new TextAreaElement();
                    break;
                case "time":
                    formElement = new TimeElement();
                    break;
                case "score":
                    formElement = new ScoreElement();
                    break;

                // Any unlisted value stops deserialization with an exception rather than yielding
                // null.
                default:
                    throw new NotSupportedException($"Unsupported inputControlType: {inputControlType}");
            }

            // JObject.Load already consumed the incoming reader, so a fresh reader over the
            // buffered object is passed. For example, {"inputControl":"date"} creates a
            // DateElement and then populates it.
            serializer.Populate(jObject.CreateReader(), formElement);
            return formElement;
        }
    }
}
