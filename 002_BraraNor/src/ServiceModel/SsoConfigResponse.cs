/*
 * Response holding an array of SsoConfig key and value pairs.
 */
namespace BraraNor.ServiceModel
{
    public class SsoConfigResponse : BaseWebServiceResponse
    {
        public SsoConfig[] configs { get; set; }
    }
}
