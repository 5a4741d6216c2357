using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Loads the contractors, with their contacts, the user can observe.
    /// </summary>
    public class MyContractorsWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IMyContractorsWebService
    {
        internal const string ServiceUrl = "/service/json/CompanyService/getMyContractors";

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
