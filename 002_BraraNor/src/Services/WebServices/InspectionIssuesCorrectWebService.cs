using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Sends comments and corrections of open issues.
    /// </summary>
    public class InspectionIssuesCorrectWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IInspectionIssuesCorrectWebService
    {
        internal const string ServiceUrl = "/service/json/InspectionService/correctIssues";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            return await SendDataAndGetJsonResponse(ServiceUrl, requestBody, false, true, "v1_1", METHOD_PUT);
        }
    }
}
