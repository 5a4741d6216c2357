namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the inspection types with their categories (the checklists).
    /// </summary>
    public interface IChecklistWebService : IWebService
    {
    }
}
