/*
 * Holds a signed-in user's contact, zone, credentials, token and notification flag, filled either
 * from a registration response plus zone URL or from a username, password and zone URL.
 */
using BraraNor.ExtensionMethods;
using BraraNor.ServiceModel;

namespace BraraNor.Model
{
    /// <summary>
    /// User object to store authentication details and pass them to where they are needed.
    /// </summary>
    public class User
    {
        public int ContactId { get; set; }
        public string ZoneName { get; set; }
        public int ZoneId { get; set; }

        public string UserName { get; set; }

        public string ContactName { get; set; }
        public string ZoneUrl { get; set; }

        public string Token { get; set; }

        public string Password { get; set; }

        public bool RegisteredForNotifications { get; set; }

        public User()
        {

        }


        public User(RegistrationResponse registrationDetails, string zoneUrl)
        {
            this.Token = registrationDetails.token;
            // ContactId and ZoneId are copied only when the response supplies them and otherwise
            // stay 0; Password is not set by this constructor.
            if (registrationDetails.contactID.HasValue)
            {
                this.ContactId = registrationDetails.contactID.Value;
            }
            this.ZoneName = registrationDetails.zoneName;
            this.UserName = registrationDetails.username;
            this.ContactName = registrationDetails.name;

            if (registrationDetails.zoneID.HasValue)
            {
                this.ZoneId = registrationDetails.zoneID.Value;
            }

            this.ZoneUrl = zoneUrl;
        }

        public User(string username, string password, string zoneUrl)
        {
            // The username fills ZoneName, UserName and ContactName alike; Token stays null and
            // both IDs stay 0.
            this.ZoneName = username;
            this.UserName = username;
            this.Password = password;
            this.ContactName = username;
            this.ZoneUrl = zoneUrl;
        }


    }
}
