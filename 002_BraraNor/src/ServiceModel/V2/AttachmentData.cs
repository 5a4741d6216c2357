namespace BraraNor.ServiceModel.V2
{
    /// <summary>
    /// One file of a V2 attachment, its content base64-encoded.
    /// </summary>
    public class AttachmentData
    {
        public string fileName { get; set; }
        public string base64EncodedContentString { get; set; }

        public AttachmentData(string fileName, string base64)
        {
            this.fileName = fileName;
            this.base64EncodedContentString = base64;
        }
    }
}
