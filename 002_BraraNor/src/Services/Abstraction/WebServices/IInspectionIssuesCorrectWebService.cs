namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Uploads corrections and comments made to open issues.
    /// </summary>
    public interface IInspectionIssuesCorrectWebService : IWebService
    {
    }
}
