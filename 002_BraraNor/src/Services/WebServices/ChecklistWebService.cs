/*
 * Fetches the list of inspection types with a v1_1 GET through WebDataService.GetAsync and returns
 * the JSON reply as a string for the caller to parse.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    public class ChecklistWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IChecklistWebService
    {
        internal const string ServiceUrl = "/service/json/InspectionService/getInspectionTypes";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            // The caller's cancellation token is passed on to GetAsync, so the fetch can be
            // abandoned.
            return await GetAsync (ServiceUrl, cancellationToken, "v1_1");
        }
    }
}
