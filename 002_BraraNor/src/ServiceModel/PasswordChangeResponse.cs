/*
 * Password change result carrying a token string.
 */
namespace BraraNor.ServiceModel
{
    public class PasswordChangeResponse : BaseWebServiceResponse
    {
        public string token { get; set; }
    }
}
