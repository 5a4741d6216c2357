namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the latest app version the store offers.
    /// </summary>
    public interface IAppVersionWebService : IWebService
    {
    }
}
