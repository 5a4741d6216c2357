using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Turns a single sign-on session into a server token; the SSO_TOKEN header is set by SetAuthHeader.
    /// </summary>
    public class RegisterSsoWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IRegisterSsoWebService
    {
        internal const string ServiceUrl = "/service/json/UserService/registerSso";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            // POST under "v1_1" with the SSO_TOKEN header instead of a user token.
            return await SendAsync(ServiceUrl, requestBody, HttpMethod.Post, "v1_1", true, AuthHeader);
        }
    }
}
