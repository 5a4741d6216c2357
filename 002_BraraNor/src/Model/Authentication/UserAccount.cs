using Xamarin.Auth;

namespace BraraNor.Model.Authentication
{
    /// <summary>
    /// The signed-in user: who they are, their zone and the token the server gave them. Kept as
    /// JSON in secure storage between runs.
    /// </summary>
    public class UserAccount : Account
    {
        public UserAccount()
        {
        }

        public UserAccount(string username, string token, string zoneName, string zoneUrl, int? zoneId, int? contactId, string name)
            : base(username)
        {
            RegistrationKey = token;
            ZoneName = zoneName;
            ZoneUrl = zoneUrl;
            ZoneId = zoneId;
            ContactId = contactId;
            ContactName = name;
        }

        /// <summary>
        /// A single sign-on account, with the identity provider's properties (access_token, expires_in…).
        /// </summary>
        public UserAccount(Account account)
            : base(account.Username, account.Properties)
        {
        }

        public string Password { get; set; }

        /// <summary>
        /// The token the zone server issued at login; sent with every call.
        /// </summary>
        public string RegistrationKey { get; set; }

        public string ZoneName { get; set; }

        public string ZoneUrl { get; set; }

        public int? ZoneId { get; set; }

        public int? ContactId { get; set; }

        public string ContactName { get; set; }

        /// <summary>
        /// The identity provider's token; empty unless the user signed in through single sign-on.
        /// </summary>
        public string AccessToken => Properties.TryGetValue("access_token", out string token) ? token : null;

        public bool IsSsoUser => !string.IsNullOrEmpty(AccessToken);
    }
}
