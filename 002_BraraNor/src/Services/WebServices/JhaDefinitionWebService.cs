using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Loads the JHA and PTT form definitions.
    /// </summary>
    public class JhaDefinitionWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IJhaDefinitionWebService
    {
        internal const string ServiceUrl = "/service/json/CollectService/getFormDefinitions";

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
