using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// Fetches the category QR codes that scanned codes are matched against.
    /// </summary>
    public class CategoryGroupWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.ICategoryGroupWebService
	{
		internal const string ServiceUrl = "/service/json/InspectionService/getCategoryQRCodes";

		/// <summary>
		/// Performs a web service execution
		/// </summary>
		/// <returns>The execute.</returns>
		/// <param name="requestBody">Request body.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
		{
			// Plain GET under "v1_1"; the request body is not sent and wsVersion is not consulted.
			return await GetAsync (ServiceUrl, cancellationToken, "v1_1");
		}
	}
}
