/*
 * Fetches the newest app version string from a web service and returns null instead of throwing on
 * any failure. One lazily created instance is exposed through Instance, and the private
 * constructor allows no other. Each lookup first checks connectivity, then calls the located web
 * service, parses and validates the JSON reply, and logs the installed version beside the latest
 * one.
 */
using Newtonsoft.Json;
using BraraNor.ServiceModel;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Abstraction.WebServices;
using XF = Xamarin.Forms;
using BraraNor.Services.Exceptions;
using System;
using System.Threading;
using System.Threading.Tasks;
using BraraNor.Utility;

namespace BraraNor.Services
{
    public class AppVersionService : BaseService
    {
        private static AppVersionService _Instance;
        public static AppVersionService Instance => _Instance ?? (_Instance = new AppVersionService());

        /// <summary>
        /// The path ends in the platform name: iOS and Android pass through unchanged, UWP becomes
        /// "Windows", and any other platform becomes "Undefined".
        /// </summary>
        private readonly string operation = 
            $"/service/json/ConfigService/getLatestAppVersion/" + 
            (XF.Device.RuntimePlatform == "iOS" ? "iOS" :
            (XF.Device.RuntimePlatform == "Android" ? "Android" :
            (XF.Device.RuntimePlatform == "UWP" ? "Windows" : "Undefined")));
        private AppVersionService() {}

        public async Task<string> GetLatestVersion()
        {
            await Log("Attempting to check for latest app version...");
            try
            {
                CheckConnection();
            }
            catch (ConnectionException ex)
            {
                // A connection failure returns null before any web call is made, so callers get
                // the same result as for a failed fetch.
                await Log($"Connection exception occurred. Aborting version check. - {ex.Message}");
                return null;
            }
            try
            {
                string appVersionResponseJson = await ServiceLocator.Current.Get<IAppVersionWebService>(false).Execute(null, default(CancellationToken), null);

                AppVersionResponse appVersionResponse = JsonConvert.DeserializeObject<AppVersionResponse>(appVersionResponseJson);
                // If the reply is the JSON literal null, deserialization yields null and this call
                // throws; the catch below turns that into a null result.
                appVersionResponse.Validate();

                var appInfo = XF.DependencyService.Get<IAppInfo>();

                // When no IAppInfo implementation is registered, "?" is logged in place of the
                // installed version.
                await Log($"Latest version available: {appVersionResponse.version}. Installed version: {appInfo?.getAppVersion() ?? "?"}");

                return appVersionResponse.version;
            }
            catch (Exception ex)
            {
                // Every other failure, including web, parse and validation errors, is only logged.
                await Log(ex.Message);
            }
            return null;
        }
    }
}
