/*
 * Password recovery input of zone URL, username and email. The constructor stores each value as
 * given, without the trimming that RegistrationRequest applies.
 */
namespace BraraNor.ServiceModel
{
    public class PasswordRecoveryRequest
    {
        public PasswordRecoveryRequest(string zoneUrl, string username, string emailAddress)
        {
            this.username = username;
            this.emailAddress = emailAddress;
            this.zoneUrl = zoneUrl;
        }
        public string username { get; set; }
        public string emailAddress { get; set; }
        public string zoneUrl { get; set; }
    }
}
