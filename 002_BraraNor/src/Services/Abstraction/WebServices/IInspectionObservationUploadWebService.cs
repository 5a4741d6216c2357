namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Uploads an inspection's observations.
    /// </summary>
    public interface IInspectionObservationUploadWebService : IWebService
    {
    }
}
