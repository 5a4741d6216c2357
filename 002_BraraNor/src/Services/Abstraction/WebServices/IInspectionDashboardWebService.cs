namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the inspection dashboard counts.
    /// </summary>
    public interface IInspectionDashboardWebService : IWebService
    {
    }
}
