/*
 * Abstract select list of key/value options with a label for the empty choice.
 */
using Newtonsoft.Json;
using System.Linq;

namespace BraraNor.Model.Collect.Elements
{
    public abstract class SelectListElement : FormElement
    {
        [JsonProperty("emptyValueLabel")]
        public string EmptyValueLabel { get; set; }

        [JsonProperty("options")]
        public SelectListOption[] Options { get; set; }

        /// <summary>
        /// Reverse lookup that returns the key of the first option whose Value matches exactly. For
        /// example, options [{key "y", value "Yes"}] give "y" for "Yes". It returns null when
        /// Options is null or nothing matches.
        /// </summary>
        public string GetKeyByValue(string value)
        {
            return Options?.FirstOrDefault(o => o.Value == value)?.Key;
        }
    }

    public class SelectListOption
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
