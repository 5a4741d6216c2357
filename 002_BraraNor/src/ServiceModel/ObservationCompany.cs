/*
 * Company reference made of an id and a type. JsonProperty maps the PascalCase properties to the
 * lowercase names id and type, and the empty constructor allows creation without arguments.
 */
using Newtonsoft.Json;
using System;

namespace BraraNor.ServiceModel
{
    public class ObservationCompany
    {
        public ObservationCompany()
        {
        }

        public ObservationCompany(int id, string type)
        {
            Id = id;
            Type = type;
        }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
