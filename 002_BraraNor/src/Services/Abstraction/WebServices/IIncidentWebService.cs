namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Uploads an incident.
    /// </summary>
    public interface IIncidentWebService : IWebService
    {
    }
}
