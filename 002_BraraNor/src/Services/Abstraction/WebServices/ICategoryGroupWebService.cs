namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the QR code category groups.
    /// </summary>
    public interface ICategoryGroupWebService : IWebService
    {
    }
}
