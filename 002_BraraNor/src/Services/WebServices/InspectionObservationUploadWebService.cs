using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Adds observations to an inspection created on the server.
    /// </summary>
    public class InspectionObservationUploadWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IInspectionObservationUploadWebService
    {
        internal const string ServiceUrl = "/service/json/InspectionService/insertObservations";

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
