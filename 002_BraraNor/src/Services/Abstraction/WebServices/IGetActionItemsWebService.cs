namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the action items assigned to the user.
    /// </summary>
    public interface IGetActionItemsWebService : IWebService
    {
    }
}
