namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the zone's handheld settings and labels.
    /// </summary>
    public interface IHandheldSettingsWebService : IWebService
    {
    }
}
