/*
 * Submits a password change by sending the request body as a PUT to the v1_1 resetPassword
 * endpoint through WebDataService.SendDataAndGetJsonResponse and returning its JSON reply as a
 * string.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    public class ChangePasswordWebService : WebDataService, BraraNor.Services.Abstraction.WebServices.IChangePasswordWebService
    {
        internal const string ChangePasswordServiceUrl = "/service/json/UserService/resetPassword";

        public async Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            return await SendDataAndGetJsonResponse(ChangePasswordServiceUrl, requestBody, false, true, "v1_1", METHOD_PUT);
        }
    }
}
