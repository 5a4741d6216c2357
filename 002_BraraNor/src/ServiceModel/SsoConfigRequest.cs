/*
 * Single sign-on configuration request that carries only the zone URL.
 */
namespace BraraNor.ServiceModel
{
    public class SsoConfigRequest
    {
        public SsoConfigRequest(string zoneUrl)
        {
            this.zoneUrl = zoneUrl;
        }

        public string zoneUrl { get; set; }
    }
}
