namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the contractors and their contacts.
    /// </summary>
    public interface IMyContractorsWebService : IWebService
    {
    }
}
