using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Signs a user in with user name, password and zone URL; the reply carries the token.
    /// </summary>
    public class LoginWebService : WebDataService, BraraNor.Services.Abstraction.ILoginWebService
    {
        internal const string ServiceUrl = "/service/json/UserService/register";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            // POST under "v1_1" with the header set by SetAuthHeader (none for a password sign-in).
            return await SendAsync(ServiceUrl, requestBody, HttpMethod.Post, "v1_1", true, AuthHeader);
        }
    }
}
