/*
 * Declares one request call with an optional body, cancellation token and version, returning a
 * string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.Abstraction
{
    public interface IWebService
    {
        Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null);
    }
}
