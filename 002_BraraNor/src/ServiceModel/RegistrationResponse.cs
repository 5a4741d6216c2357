/*
 * Registration reply with zone, user, token and device details. zoneID and contactID can be null,
 * and tokenCreated is text, not a DateTime.
 */
namespace BraraNor.ServiceModel
{
    public class RegistrationResponse : BaseWebServiceResponse
    {
        public int? zoneID { get; set; }
        public string zoneName { get; set; }
        public string username { get; set; }
        public string tokenCreated { get; set; }
        public string token { get; set; }
        public string deviceID { get; set; }

        public string name { get; set; }

        public int? contactID { get; set; }
        public string applicationUserID { get; set; }

    }
}
