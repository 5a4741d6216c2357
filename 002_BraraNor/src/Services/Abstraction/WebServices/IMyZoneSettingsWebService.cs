namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the user's zone settings.
    /// </summary>
    public interface IMyZoneSettingsWebService : IWebService
    {
    }
}
