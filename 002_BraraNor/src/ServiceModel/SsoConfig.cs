/*
 * Key and value pair of single sign-on configuration.
 */
namespace BraraNor.ServiceModel
{
    public class SsoConfig
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
