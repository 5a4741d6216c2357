/*
 * Wrapper object holding an attachment array, keeping the array reference passed to the
 * constructor.
 */
namespace BraraNor.ServiceModel
{
    public class AttachmentCollection
    {
        public Attachment[] attachment { get; set; }

        public AttachmentCollection(Attachment[] attachment)
        {
            this.attachment = attachment;
        }
    }
}
