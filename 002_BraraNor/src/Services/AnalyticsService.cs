/*
 * Sends usage events and view names to App Center Analytics, after Init has started App Center
 * with a platform-specific key chosen from the configured endpoint root. LogEventWithZone adds the
 * logged-in account's zone id to the parameters through AttachZoneIdToParams, then goes through
 * LogEvent. The public methods catch exceptions from tracking and write them to the app log rather
 * than rethrowing them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.Services
{
    public class AnalyticsService : IAnalyticsProvider
    {
        /// <summary>
        /// Holds the App Center start string chosen by Init; only Init reads it.
        /// </summary>
        private string trackingId;

        public AnalyticsService()
        {
        }
        /// <summary>
        /// eventParams may be null. On failure only the exception message is logged, whereas
        /// LogView and Init log the whole exception.
        /// </summary>
        public async Task LogEvent(string eventName, Dictionary<string,string> eventParams = null)
        {
            try
            {
                Analytics.TrackEvent(eventName, eventParams);
            }
            catch (System.Exception e)
            {
                await Log.Instance.Write(e.Message);
            }
        }

        /// <summary>
        /// This catch covers failures in the zone lookup; LogEvent already handles its own tracking
        /// failures.
        /// </summary>
        public async Task LogEventWithZone(string eventName, IServiceLocator serviceLocator, Dictionary<string, string> eventParams = null)
        {
            try
            {
                // When eventParams was null and a zone exists, this is a new dictionary; otherwise
                // the caller's own dictionary may gain the zone entry in place.
                eventParams = this.AttachZoneIdToParams(serviceLocator, eventParams);
                await this.LogEvent(eventName, eventParams);
            }
            catch (System.Exception e)
            {
                await Log.Instance.Write(e.Message);
            }
           
        }

        public async Task LogView(string viewName)
        {
            try
            {
                // A view is tracked as an event named after the view, with no parameters.
                Analytics.TrackEvent(viewName, null);
            }
            catch (System.Exception e)
            {
                await Log.Instance.LogException(e);
            }
        }

        public async Task Init()
        {
            // Picks the production or test key by whether the lower-cased endpoint root contains a
            // host fragment; any platform other than Android gets the iOS key.
            if (Device.RuntimePlatform.Equals("Android"))
                trackingId = SettingsService.Instance.EndpointUrlRoot.ToLower().Contains(".vendorhost.example")
                               ? "android=<APPCENTER_ANDROID_PRODUCTION_SECRET>"
                               : "android=<APPCENTER_ANDROID_TEST_SECRET>";
            else
                trackingId = SettingsService.Instance.EndpointUrlRoot.ToLower().Contains("vendorhost.example")
                               ? "ios=<APPCENTER_IOS_PRODUCTION_SECRET>"
                               : "ios=<APPCENTER_IOS_TEST_SECRET>";
            try
            {
                AppCenter.Start(trackingId,
                               typeof(Analytics),
                               typeof(Crashes));
            }
            catch (System.Exception e)
            {
                await Log.Instance.LogException(e);
            }
        }

        /// <summary>
        /// A missing login service, account or zone id leaves parameters unchanged, possibly still
        /// null, and a "Zone Id" entry that is already present is kept. Example: zone 42 with
        /// {"Screen":"Home"} gives {"Screen":"Home","Zone Id":"42"}.
        /// </summary>
        private Dictionary<string, string> AttachZoneIdToParams(IServiceLocator serviceLocator, Dictionary<string, string> parameters)
        {
            var loginService = serviceLocator.Get<ILoginService>(false);

            var account = loginService?.CurrentAccount;

            if (account != null)
            {
                if (account.ZoneId != null && account.ZoneId.HasValue )
                {
                    if (parameters == null)
                    {
                        parameters = new Dictionary<string, string>();
                    }

                    if (!parameters.ContainsKey("Zone Id"))
                    {
                        parameters.Add("Zone Id", account.ZoneId.Value.ToString());
                    }
                }
            }

            return parameters;
        }
       
    }
}
