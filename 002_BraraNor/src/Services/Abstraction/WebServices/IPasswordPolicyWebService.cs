namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the zone's password policy.
    /// </summary>
    public interface IPasswordPolicyWebService : IWebService
    {
    }
}
