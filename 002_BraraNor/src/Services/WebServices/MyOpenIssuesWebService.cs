using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Loads the open issues of the user's inspections and those assigned to the user.
    /// </summary>
    public class MyOpenIssuesWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IMyOpenIssuesWebService
    {
        internal const string ServiceUrl = "/service/json/InspectionService/getMyOpenIssues";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            // GET under "v1_1"; requestBody and wsVersion are not used.
            return await GetAsync(ServiceUrl, cancellationToken, "v1_1");
        }
    }
}
