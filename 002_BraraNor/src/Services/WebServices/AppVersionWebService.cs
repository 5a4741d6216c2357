/*
 * Asks the server for the latest app version for the current platform by issuing a v1_1 GET
 * through WebDataService.GetAsync and returning the JSON reply as a string.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace BraraNor.Services.WebServices
{
    public class AppVersionWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IAppVersionWebService
    {
        internal const string ServiceUrl = "/service/json/ConfigService/getLatestAppVersion/{0}";

        /// <summary>
        /// Performs a web service execution
        /// </summary>
        /// <returns>The execute.</returns>
        /// <param name="requestBody">Request body.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
	       	// Device.RuntimePlatform fills the {0} slot; on an Android device, for example, the
	       	// path becomes /service/json/ConfigService/getLatestAppVersion/Android, so each
	       	// platform asks about its own build.
	       	return await GetAsync(
			   	string.Format(ServiceUrl, Device.RuntimePlatform),cancellationToken, "v1_1");
        }
    }
}
