/*
 * Collects child data for a score element in a dictionary keyed by string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BraraNor.Model.Collect.Responses
{
    public class ScoreElementChildrenValue
    {
        public IDictionary<string, ScoreElementChildrenData> ChildrenData { get; set; }

        public ScoreElementChildrenValue()
        {
            ChildrenData = new Dictionary<string, ScoreElementChildrenData>();
        }

        /// <summary>
        /// Uses the indexer, so an existing key has its entry replaced instead of throwing; a null
        /// key still throws.
        /// </summary>
        public void AddValueToDictionary(string key, ScoreElementChildrenData value)
        {
            ChildrenData[key] = value;
        }
    }
}
