/*
 * Registration credentials for a zone and a device.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class RegistrationRequest
    {
        public string username { get; set; }
        public string password { get; set; }
        public string zoneID { get; set; }
        public string zoneURL { get; set; }
        public string deviceID { get; set; }

        /// <summary>
        /// Trims username and zoneURL, so " user1 " becomes "user1". Password, zoneID and deviceID
        /// are kept exactly as given. A null username or zoneURL throws on Trim.
        /// </summary>
        public RegistrationRequest(string username, string password, string zoneID, string zoneURL, string deviceID)
        {
            this.username = username.Trim();
            this.password = password;
            this.zoneID = zoneID;
            this.zoneURL = zoneURL.Trim();
            this.deviceID = deviceID;
        }
    }
}
