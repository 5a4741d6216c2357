/*
 * Queries action items: Execute sends the request body as a POST to the v2_1 query endpoint
 * through WebDataService.SendDataAndGetJsonResponse and returns the JSON reply as a string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    public class GetActionItemsWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IGetActionItemsWebService
    {
        internal const string ServiceUrl = "/service/json/ActionItemService/query";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            // The request body carries the query, so it travels in a POST rather than a GET; the
            // version here is v2_1.
            return await SendDataAndGetJsonResponse(ServiceUrl, requestBody, true, true, "v2_1", METHOD_POST);
        }
    }
}
