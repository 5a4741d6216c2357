/*
 * Exception with a fixed user-facing message that asks the user to retry the action and to contact
 * support if the problem persists.
 */
using System;

namespace BraraNor.Services.Exceptions
{
    public class WebServiceTimeoutException : Exception
    {
        public WebServiceTimeoutException()
            : base("The server is not responding. Please try your action again. If this problem persists, please contact Support.")
        {
        }
    }
}
