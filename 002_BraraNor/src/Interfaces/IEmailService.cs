/*
 * Sends an email with recipient, subject and body, with an optional attachment path.
 */
namespace BraraNor.Interfaces
{
    public interface IEmailService
    {
        void SendMail(string to, string subject, string body, string attachmentPath = null);
    }
}
