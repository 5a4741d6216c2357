/*
 * Deserialization target for SSO user info, mapping the JSON preferred_username field onto
 * Username.
 */
using Newtonsoft.Json;

namespace BraraNor.Services.Response
{
    public class SsoUserInfoResponse
    {
        public SsoUserInfoResponse()
        {
        }

        [JsonProperty("preferred_username")]
        public string Username { get; set; }
    }
}
