/*
 * Drives OAuth2 sign-in through Xamarin.Auth. StartNewOAuth loads the zone's key/value SSO
 * settings into config, builds the authenticator and presents the login UI. When the login
 * completes, OnAuthenticatorCompleted fetches the user name, builds a UserAccount, asks
 * LoginService for a server token, and then raises the login or failure event on the main thread.
 * RefreshSession reuses the same config, or loads it for the account's zone when it is absent, to
 * trade a refresh token for new tokens. config and zoneUrl are instance state shared by these
 * steps, so StartNewOAuth must run before its completion handler fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BraraNor.Model.Authentication;
using BraraNor.Services.Exceptions;
using BraraNor.Services.Response;
using Newtonsoft.Json;
using Xamarin.Auth;

namespace BraraNor.Services
{
    /// <summary>
    /// Single sign-on: signs in at the zone's identity provider (settings from the zone's SSO config),
    /// reads the user name from its user-info endpoint, and turns the session into a server token
    /// through LoginService. The redirect back into the app reaches Authenticator.OnPageLoading.
    /// </summary>
    public class SsoService
    {
        /// <summary>
        /// A single HttpClient shared by all instances; here it is used only for the refresh-token
        /// post.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Starts empty, so RefreshSession's ContainsKey check loads the config when no sign-in has
        /// happened on this instance.
        /// </summary>
        private Dictionary<string, string> config = new Dictionary<string, string>();
        private string zoneUrl;

        /// <summary>
        /// SsoService is not IDisposable, so the locator hands out one shared instance, and config
        /// and Authenticator survive between StartNewOAuth and the completion callback.
        /// </summary>
        public static SsoService Instance => ServiceLocator.Current.Get<SsoService>();

        public OAuth2Authenticator Authenticator { get; private set; }

        /// <summary>
        /// Shows the identity provider's sign-in for the zone; the rest happens when it completes.
        /// </summary>
        public async Task StartNewOAuth(string zoneUrl)
        {
            this.zoneUrl = zoneUrl;
            var response = await DownloadService.Instance.DownloadSsoConfig(zoneUrl);
            response.Validate();
            // A missing configs array becomes an empty dictionary, so a missing key surfaces at
            // the next line as KeyNotFoundException. A duplicate key makes ToDictionary throw.
            config = (response.configs ?? new ServiceModel.SsoConfig[0]).ToDictionary(c => c.key, c => c.value);

            // Positional arguments: client id, no client secret, scope, the authorize, redirect
            // and token endpoints, no username callback (the name is fetched in the completion
            // handler), and native UI on.
            Authenticator = new OAuth2Authenticator(config["clientId"], null, config["scope"], new Uri(config["authorizeUrl"]),
                new Uri(config["redirectUrl"]), new Uri(config["accessTokenUrl"]), null, true);
            // The handler unsubscribes itself on its first call, so each authenticator completes
            // at most once.
            Authenticator.Completed += OnAuthenticatorCompleted;

            new Xamarin.Auth.Presenters.OAuthLoginPresenter().Login(Authenticator);
        }

        /// <summary>
        /// Renews the identity provider's session with the account's refresh token and gets a new
        /// server token; false when that is not possible and the user must sign in again.
        /// </summary>
        public async Task<bool> RefreshSession(UserAccount account)
        {
            try
            {
                // config is empty, for example after an app restart, until a sign-in or refresh on
                // this instance has loaded it. The account's stored zone lets the refresh go ahead
                // without a new sign-in.
                if (!config.ContainsKey("accessTokenUrl"))
                {
                    zoneUrl = account.ZoneUrl;
                    var response = await DownloadService.Instance.DownloadSsoConfig(account.ZoneUrl);
                    response.Validate();
                    config = response.configs.ToDictionary(c => c.key, c => c.value);
                }

                // A refresh-token grant. If the account has no refresh_token property the indexer
                // throws, and the catch turns that into false.
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", account.Properties["refresh_token"] },
                    { "client_id", config["clientId"] }
                });
                var reply = await client.PostAsync(config["accessTokenUrl"], form);
                if (!reply.IsSuccessStatusCode)
                {
                    return false;
                }

                var tokens = JsonConvert.DeserializeObject<Dictionary<string, string>>(await reply.Content.ReadAsStringAsync());
                // Every field of the reply overwrites the account property of the same name, so a
                // rotated refresh_token replaces the old one while keys absent from the reply keep
                // their previous values.
                foreach (var token in tokens)
                {
                    account.Properties[token.Key] = token.Value;
                }

                // Runs only after the new tokens are on the account, so LoginService sees the
                // updated properties.
                await LoginService.Instance.GetNewRegistrationKeyFromAccountAsync(account);
                return true;
            }
            catch (Exception ex)
            {
                await Logging.Log.Instance.Write("SSO session refresh failed: " + ex.Message);
                return false;
            }
        }

        private async void OnAuthenticatorCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            // Removed before the first await, so a repeated Completed event cannot start a second
            // login.
            Authenticator.Completed -= OnAuthenticatorCompleted;
            if (!e.IsAuthenticated)
            {
                Failed("The identity provider did not sign you in.");
                return;
            }

            try
            {
                var request = new Request.OAuth2Request("GET", new Uri(config["userInfoUrl"]), null, e.Account);
                var response = await request.GetResponseAsync(System.Threading.CancellationToken.None);
                // A body of null deserializes to null, and the ?. in the check below turns it into
                // the same "no user name" failure.
                var userInfo = JsonConvert.DeserializeObject<SsoUserInfoResponse>(await response.GetResponseTextAsync());
                if (string.IsNullOrEmpty(userInfo?.Username))
                {
                    throw new SsoUserInfoFetchException("The identity provider did not name the user.");
                }

                // ZoneUrl comes from the field that StartNewOAuth set, not from the authenticator.
                var account = new UserAccount(e.Account)
                {
                    Username = userInfo.Username,
                    ZoneUrl = zoneUrl
                };
                await LoginService.Instance.GetNewRegistrationKeyFromAccountAsync(account);
                // The settings are written only after the server token was obtained, so a failed
                // exchange leaves the previous user and zone stored.
                SettingsService.Instance.Username = account.Username;
                SettingsService.Instance.ZoneUrl = zoneUrl;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Events.DispatcherService.Instance.OnLogin(this, EventArgs.Empty));
            }
            catch (Exception ex)
            {
                // The handler is async void, so this catch is the only place its exceptions can be
                // handled. Nothing escaping it would reach a caller.
                await Logging.Log.Instance.LogException(ex);
                Failed(ex.Message);
            }
        }

        private void Failed(string reason)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Events.DispatcherService.Instance.OnSsoFailed(this, new Events.SsoFailedEventArgs("Single sign-on failed: " + reason)));
        }
    }
}
