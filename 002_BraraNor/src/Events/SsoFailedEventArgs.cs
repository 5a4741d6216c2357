using System;

namespace BraraNor.Events
{
    /// <summary>
    /// Why a single sign-on attempt failed, for the message shown to the user.
    /// </summary>
    public class SsoFailedEventArgs : EventArgs
    {
        public SsoFailedEventArgs(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
    }
}
