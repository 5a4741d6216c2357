namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Attaches files to a support ticket.
    /// </summary>
    public interface ISupportIssueAttachmentWebService : IWebService
    {
    }
}
