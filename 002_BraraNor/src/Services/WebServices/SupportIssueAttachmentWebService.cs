using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Adds files to a support ticket.
    /// </summary>
    public class SupportIssueAttachmentWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.ISupportIssueAttachmentWebService
    {
        internal const string ServiceUrl = "/service/json/SupportService/addAttachments";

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
