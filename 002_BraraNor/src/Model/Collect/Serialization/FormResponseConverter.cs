/*
 * Deserializes members typed IFormResponse by reading the "inputControl" value and creating one of
 * nine response classes. The object is buffered into a JObject, mapped to a class, and then
 * populated by the serializer from that buffer. Serialization uses Json.NET's default behavior.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraraNor.Model.Collect.Responses;
using System;

namespace BraraNor.Model.Collect.Serialization
{
    public class FormResponseConverter : JsonConverter
    {
        public override Boolean CanWrite
        {
            get { return false; }
        }

        public override Boolean CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Only the interface type itself matches. Populating a concrete response below therefore
        /// does not loop back into this converter.
        /// </summary>
        public override Boolean CanConvert(Type objectType)
        {
            return objectType == typeof(IFormResponse);
        }

        /// <summary>
        /// While CanWrite is false the serializer never reaches this method; only a direct call
        /// throws.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            var jObject = JObject.Load(reader);
            Object formResponse = null;

            // The comparison is case-sensitive. "date" and "time" have no case here, unlike in
            // ElementConverter, so they reach the default branch.
            var inputControlType = jObject["inputControl"].Value<String>();

            switch (inputControlType)
            {
                case "dateandtime":
                    formResponse = new DateTimeResponse();
                    break;

                case "multiselect":
                    formResponse = new MultiSelectListResponse();
                    break;

                case "singleselect":
                    formResponse = new SingleSelectListResponse();
                    break;

                case "snt_select":
                    formResponse = new GarnoTecSingleSelectListResponse();
                    break;

                case "snt_multi_select":
                    formResponse = new GarnoTecMultiSelectListResponse();
                    break;

                case "rating":
                    formResponse = new RatingResponse();
                    break;

                case "text":
                    formResponse = new TextResponse();
                    break;

                case "textarea":
                    formResponse = new TextAreaResponse();
                    break;

                case "score":
                    formResponse = new ScoreResponse();
                    break;

                default:
                    throw new NotSupportedException($"Unsupported response type: {inputControlType}");
            }

            // A new reader over the buffered JObject is required because JObject.Load already
            // moved the incoming reader past the object.
            serializer.Populate(jObject.CreateReader(), formResponse);
            return formResponse;
        }
    }
}
