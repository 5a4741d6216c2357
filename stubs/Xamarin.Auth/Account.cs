// Stands in for Xamarin.Auth's Account: a user name with a bag of string properties (tokens, expiry).
using System.Collections.Generic;

namespace Xamarin.Auth
{
    /// <summary>
    /// An authenticated user: the name and the properties the identity provider returned.
    /// </summary>
    public class Account
    {
        public Account()
            : this(null, null)
        {
        }

        public Account(string username, IDictionary<string, string> properties = null)
        {
            Username = username;
            Properties = properties == null
                ? new Dictionary<string, string>()
                : new Dictionary<string, string>(properties);
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; }
    }
}
