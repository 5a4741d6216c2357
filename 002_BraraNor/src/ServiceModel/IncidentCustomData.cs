/*
 * Code-and-value pair for one incident custom field, sent as text whether the source value was
 * free text or a lookup.
 */
namespace BraraNor.ServiceModel
{
    public class IncidentCustomData
    {
        public string customDataCodeName { get; set; }
        public string value { get; set; }

        public IncidentCustomData(string customDataCodeName, string value)
        {
            this.customDataCodeName = customDataCodeName;
            this.value = value;
        }
    }
}
