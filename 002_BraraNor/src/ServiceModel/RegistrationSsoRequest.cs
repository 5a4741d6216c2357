/*
 * Single sign-on registration input: a long session timeout and the device id.
 */
namespace BraraNor.ServiceModel
{
    public class RegistrationSsoRequest
    {
        public long sessionTimeout { get; set; }
        public string deviceID { get; set; }
    }
}
