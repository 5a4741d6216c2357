/*
 * Service response carrying a version string alongside the shared status fields.
 */
namespace BraraNor.ServiceModel
{
    public class AppVersionResponse : BaseWebServiceResponse
    {
        public string version { get; set; }
    }
}
