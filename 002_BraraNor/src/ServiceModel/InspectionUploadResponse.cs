/*
 * Inspection upload result carrying a nullable id, which stays null until something sets it.
 */
namespace BraraNor.ServiceModel
{
    public class InspectionUploadResponse : BaseWebServiceResponse
    {
        public int? id { get; set; }
    }
}
