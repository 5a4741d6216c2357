using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Opens a support or feedback ticket.
    /// </summary>
    public class SupportIssueCreateWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.ISupportIssueCreateWebService
    {
        internal const string ServiceUrl = "/service/json/SupportService/createIssue";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            return await SendDataAndGetJsonResponse(ServiceUrl, requestBody, false, true, "v1_1", METHOD_POST);
        }
    }
}
