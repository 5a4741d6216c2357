using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Reads a zone's single sign-on settings before anyone is signed in.
    /// </summary>
    public class SsoConfigWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.ISsoConfigWebService
    {
        internal const string ServiceUrl = "/service/json/ConfigService/getSsoConfig";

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
