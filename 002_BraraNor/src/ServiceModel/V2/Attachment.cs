using System.Collections.Generic;

namespace BraraNor.ServiceModel.V2
{
    /// <summary>
    /// A named attachment holding one or more files; type is an AttachmentType name ("IMAGE",
    /// "OTHER").
    /// </summary>
    public class Attachment
    {
        public string name { get; set; }
        public string description { get; set; }
        public string type { get; set; }
        public List<AttachmentData> data { get; set; }

        public Attachment(string name, string description, List<AttachmentData> data, string type)
        {
            this.name = name;
            this.description = description;
            this.data = data;
            this.type = type;
        }
    }
}
