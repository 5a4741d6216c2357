/*
 * Attaches a list of Attachment items to a support id of type long.
 */
using System.Collections.Generic;

namespace BraraNor.ServiceModel
{
    public class SupportAttachmentRequest
    {
        public long id { get; set; }
        public List<Attachment> attachments { get; set; }
    }
}
