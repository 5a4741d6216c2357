/*
 * Password policy reply with an enhanced security flag and a list of policy strings.
 */
namespace BraraNor.ServiceModel
{
    public class PasswordPolicyResponse : BaseWebServiceResponse
    {
        public bool enhancedSecurityEnabled { get; set; }
        public string[] policies { get; set; }
    }
}
