namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Sends a user's progress on an assigned action item.
    /// </summary>
    public interface IActionItemProgressWebService : IWebService
    {
    }
}
