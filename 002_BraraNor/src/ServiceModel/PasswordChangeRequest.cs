/*
 * Carries the current and the new password, both stored by the constructor as given, without
 * trimming.
 */
namespace BraraNor.ServiceModel
{
    public class PasswordChangeRequest
    {
        public string currentPassword { get; set; }
        public string newPassword { get; set; }

        public PasswordChangeRequest(string currentPassword, string newPassword)
        {
            this.currentPassword = currentPassword;
            this.newPassword = newPassword;
        }
    }
}
