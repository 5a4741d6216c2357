/*
 * Fetches handheld configuration with a v1_1 GET to the getHandheldSettings endpoint through
 * WebDataService.GetAsync and returns the JSON reply as a string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    public class HandheldSettingsWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IHandheldSettingsWebService
    {
        internal const string ServiceUrl = "/service/json/ConfigService/getHandheldSettings";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
		{
			// The cancellation token reaches GetAsync, so a caller can abandon the settings fetch.
			return await GetAsync(ServiceUrl, cancellationToken, "v1_1");
		}
	}
}
