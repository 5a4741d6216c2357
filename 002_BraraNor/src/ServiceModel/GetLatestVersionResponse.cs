/*
 * Service response returning the latest version as a string with the shared status fields.
 */
namespace BraraNor.ServiceModel
{
    public class GetLatestVersionResponse : BaseWebServiceResponse
    {
        public string version { get; set; }
    }
}
