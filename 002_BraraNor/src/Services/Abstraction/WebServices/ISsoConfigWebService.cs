namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads a zone's single sign-on configuration.
    /// </summary>
    public interface ISsoConfigWebService : IWebService
    {
    }
}
