namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the user's open issues.
    /// </summary>
    public interface IMyOpenIssuesWebService : IWebService
    {
    }
}
