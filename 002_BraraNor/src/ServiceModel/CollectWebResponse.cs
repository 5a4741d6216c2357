/*
 * Service response whose JSON field "result" is read into a list of form definitions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BraraNor.Model.Collect;

namespace BraraNor.ServiceModel
{
    public class CollectWebResponse : BaseWebServiceResponse
    {
        [JsonProperty("result")]
        public List<FormDefinition> FormDefinition { get; set; }
    }
}
