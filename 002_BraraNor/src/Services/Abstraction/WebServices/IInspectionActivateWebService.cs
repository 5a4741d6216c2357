namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Marks an uploaded inspection as active.
    /// </summary>
    public interface IInspectionActivateWebService : IWebService
    {
    }
}
