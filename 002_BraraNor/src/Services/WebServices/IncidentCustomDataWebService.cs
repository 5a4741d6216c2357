using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Loads the definitions of custom incident fields shown when reporting an incident.
    /// </summary>
    public class IncidentCustomDataWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IIncidentCustomDataWebService
	{
		internal const string ServiceUrl = "/service/json/IncidentService/getCustomDataInfo";

		/// <summary>
		/// Performs a web service execution
		/// </summary>
		/// <returns>The execute.</returns>
		/// <param name="requestBody">Request body.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
		{
			// GET under "v1_1"; the body argument is not sent.
			return await GetAsync(ServiceUrl, cancellationToken, "v1_1");
		}
	}
}
