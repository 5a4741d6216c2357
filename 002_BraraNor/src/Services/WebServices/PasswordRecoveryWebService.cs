using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Asks the server to send password recovery instructions; no sign-in needed.
    /// </summary>
    public class PasswordRecoveryWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IPasswordRecoveryWebService
    {
        internal const string ServiceUrl = "/service/json/UserService/recoverPassword";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            return await SendDataAndGetJsonResponse(ServiceUrl, requestBody, false, false, "v1_1", METHOD_POST);
        }
    }
}
