using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Sends contractors and contacts made on the device; the reply gives the server id per uuid.
    /// </summary>
    public class InspectionUnreconciledWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IInspectionUnreconciledWebService
    {
        internal const string ServiceUrl = "/service/json/InspectionService/reconcile";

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
