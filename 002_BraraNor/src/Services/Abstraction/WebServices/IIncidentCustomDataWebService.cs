namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the incident metadata and custom fields.
    /// </summary>
    public interface IIncidentCustomDataWebService : IWebService
    {
    }
}
