/*
 * Upload reply with a nullable integer id alongside the shared status fields.
 */
namespace BraraNor.ServiceModel
{
    public class IncidentUploadResponse : BaseWebServiceResponse
    {
        public int? id { get; set; }
    }
}
