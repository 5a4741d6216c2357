using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Loads the projects, with their segments, that the user inspects.
    /// </summary>
    public class MyProjectsWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IMyProjectsWebService
    {
        internal const string ServiceUrl = "/service/json/ProjectService/getMyProjects";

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
