namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Asks the server to email an inspection report.
    /// </summary>
    public interface ISendInspectionReportWebService : IWebService
    {
    }
}
