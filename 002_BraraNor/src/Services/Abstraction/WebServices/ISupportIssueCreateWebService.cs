namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Creates a support ticket.
    /// </summary>
    public interface ISupportIssueCreateWebService : IWebService
    {
    }
}
