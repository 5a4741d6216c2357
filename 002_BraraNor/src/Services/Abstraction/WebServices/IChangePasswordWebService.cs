namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Changes the signed-in user's password.
    /// </summary>
    public interface IChangePasswordWebService : IWebService
    {
    }
}
