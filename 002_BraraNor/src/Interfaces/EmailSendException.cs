using System;

namespace BraraNor.Interfaces
{
    /// <summary>
    /// Thrown by IEmailService when the device cannot send the mail (no mail app or account).
    /// </summary>
    public class EmailSendException : Exception
    {
        public EmailSendException(string message) : base(message)
        {
        }
    }
}
