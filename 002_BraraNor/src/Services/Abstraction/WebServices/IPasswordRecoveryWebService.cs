namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Asks the server to send a password recovery email.
    /// </summary>
    public interface IPasswordRecoveryWebService : IWebService
    {
    }
}
