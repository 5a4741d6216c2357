namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Uploads an inspection, created inactive until its observations are in.
    /// </summary>
    public interface IInspectionAsInactiveWebService : IWebService
    {
    }
}
