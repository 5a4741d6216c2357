/*
 * Support request form, filled through its properties after the empty constructor. Every field is
 * a string except zoneID, and because contactID is text, numeric contact ids need converting.
 */
namespace BraraNor.ServiceModel
{
    public class SupportRequest
    {

        public SupportRequest()
        {

        }

        public string issueType { get; set; }
        public string name { get; set; }
        public string username { get; set; }
        public string contactID { get; set; }
        public string contactInfo { get; set; }
        public int zoneID { get; set; }
        public string platform { get; set; }
        public string deviceInfo { get; set; }
        public string sntVersion { get; set; }
        public string summary { get; set; }
        public string description { get; set; }
    }
}
