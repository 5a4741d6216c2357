/*
 * Service response listing the field metadata used for incident records.
 */
namespace BraraNor.ServiceModel
{
    public class GetIncidentMetaDataResponse : BaseWebServiceResponse
    {
        public IncidentMetaData[] incidentMetaData { get; set; }
    }
}
