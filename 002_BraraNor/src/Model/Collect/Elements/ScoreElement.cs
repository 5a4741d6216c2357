/*
 * Score element carrying a formula, a list of child keys as strings, and a flag for excluding null
 * values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BraraNor.Model.Collect.Elements
{
    public class ScoreElement : FormElement
    {
        [JsonProperty("formula")]
        public ScoredFormula Formula { get; set; }

        [JsonProperty("children")]
        public List<string> Children { get; set; }
        
        [JsonProperty("excludeNull")]
        public bool ExcludeNull { get; set; }
    }
}
