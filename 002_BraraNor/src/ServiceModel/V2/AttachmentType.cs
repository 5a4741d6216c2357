/*
 * Kinds of attachment: IMAGE or OTHER.
 */
namespace BraraNor.ServiceModel.V2
{
    public enum AttachmentType
    {
        IMAGE,
        OTHER
    }
}
