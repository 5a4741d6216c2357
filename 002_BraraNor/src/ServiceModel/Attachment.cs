/*
 * Named file attachment whose content travels as a Base64 string; the constructor stores both
 * values exactly as given.
 */
namespace BraraNor.ServiceModel
{
    public class Attachment
    {
        public string filename { get; set; }
        public string base64EncodedContentString { get; set; }

        public Attachment(string filename, string base64)
        {
            this.filename = filename;
            this.base64EncodedContentString = base64;
        }
    }
}
