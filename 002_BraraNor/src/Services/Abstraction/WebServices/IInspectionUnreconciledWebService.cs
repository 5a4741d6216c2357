namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reconciles contractors and contacts created on the device.
    /// </summary>
    public interface IInspectionUnreconciledWebService : IWebService
    {
    }
}
