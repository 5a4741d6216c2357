/*
 * WebException whose message is the connection-unavailable text taken from the label service.
 */
using System.Net;

namespace BraraNor.Services.Exceptions
{
    public class ConnectionException : WebException
    {
        public ConnectionException()
            : base(LabelService.Instance.LabelConnectionUnavailable())
        {
        }
    }
}
