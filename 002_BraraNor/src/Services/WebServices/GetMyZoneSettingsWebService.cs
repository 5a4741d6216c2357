/*
 * Loads the full zone configuration with a v1_1 GET to the ConfigService getAll endpoint through
 * WebDataService.GetAsync, returning the JSON reply as a string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    public class GetMyZoneSettingsWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IMyZoneSettingsWebService
    {
        internal const string ServiceUrl = "/service/json/ConfigService/getAll";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            // The cancellation token is handed on to GetAsync, so callers can cancel the download.
            return await GetAsync(ServiceUrl, cancellationToken, "v1_1");
        }
    }
}
