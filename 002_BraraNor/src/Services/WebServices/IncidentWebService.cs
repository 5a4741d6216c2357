using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Sends an incident report with its photos.
    /// </summary>
    public class IncidentWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IIncidentWebService
    {
        internal const string ServiceUrl = "/service/json/IncidentService/insert";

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
