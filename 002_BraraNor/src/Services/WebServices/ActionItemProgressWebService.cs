/*
 * Reports progress on an action item: Execute passes the request body to
 * WebDataService.SendDataAndGetJsonResponse as a PUT to the v2 updateProgress endpoint and returns
 * the JSON reply as a string for the caller to parse.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    public class ActionItemProgressWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IActionItemProgressWebService
    {
        internal const string ServiceUrl = "/service/json/ActionItemService/updateProgress";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            return await SendDataAndGetJsonResponse(ServiceUrl, requestBody, true, true, "v2", METHOD_PUT);
        }
    }
}
