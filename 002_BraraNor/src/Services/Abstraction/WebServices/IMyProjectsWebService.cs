namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the user's projects and their segments.
    /// </summary>
    public interface IMyProjectsWebService : IWebService
    {
    }
}
