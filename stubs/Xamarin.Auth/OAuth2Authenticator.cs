// Stands in for Xamarin.Auth's OAuth2Authenticator, AuthenticatorCompletedEventArgs and OAuthLoginPresenter: the
// authorization-code sign-in with a zone's identity provider. The presenter opens the provider's sign-in page in the
// device's browser; the app's redirect link comes back through OnPageLoading, whose code is exchanged for tokens.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    /// <summary>
    /// Imitates Xamarin.Auth's authorization-code sign-in: GetInitialUrl builds the provider's link
    /// that the presenter opens, and OnPageLoading posts the redirect's code to the token URL, then
    /// raises Completed with an account holding the reply's fields, or with none on error.
    /// </summary>
    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }

    public class OAuth2Authenticator
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly string clientId;
        private readonly string clientSecret;
        private readonly string scope;
        private readonly Uri authorizeUrl;
        private readonly Uri redirectUrl;
        private readonly Uri accessTokenUrl;

        /// <summary>
        /// getUsernameAsync and isUsingNativeUI are ignored in this stub, so the account's Username
        /// stays null, unlike Xamarin.Auth, which sets it from getUsernameAsync.
        /// </summary>
        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, Func<IDictionary<string, string>, Task<string>> getUsernameAsync = null, bool isUsingNativeUI = false)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.scope = scope;
            this.authorizeUrl = authorizeUrl;
            this.redirectUrl = redirectUrl;
            this.accessTokenUrl = accessTokenUrl;
        }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        /// <summary>
        /// The provider's sign-in page for this client.
        /// </summary>
        public Uri GetInitialUrl()
        {
            var separator = authorizeUrl.Query.Length > 0 ? "&" : "?";
            return new Uri(authorizeUrl + separator + "response_type=code&client_id=" + Uri.EscapeDataString(clientId ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(redirectUrl.ToString()) + "&scope=" + Uri.EscapeDataString(scope ?? ""));
        }

        /// <summary>
        /// A page the sign-in reached: the redirect back to the app carries the code (or an error), which ends it.
        /// </summary>
        public async void OnPageLoading(Uri url)
        {
            var query = ParseQuery(url.Query);
            if (query.TryGetValue("error", out _) || !query.TryGetValue("code", out string code))
            {
                Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));
                return;
            }

            Account account = null;
            try
            {
                var form = new Dictionary<string, string>
                {
                    { "grant_type", "authorization_code" },
                    { "code", code },
                    { "redirect_uri", redirectUrl.ToString() },
                    { "client_id", clientId ?? "" }
                };
                if (clientSecret != null)
                {
                    form["client_secret"] = clientSecret;
                }

                var reply = await Client.PostAsync(accessTokenUrl, new FormUrlEncodedContent(form));
                if (reply.IsSuccessStatusCode)
                {
                    var tokens = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(await reply.Content.ReadAsStringAsync());
                    account = new Account(null, tokens);
                }
            }
            catch (HttpRequestException)
            {
            }

            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                result[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }

            return result;
        }
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        /// <summary>
        /// Opens the provider's sign-in page in the device's browser.
        /// </summary>
        public void Login(OAuth2Authenticator authenticator)
        {
            Xamarin.Forms.Device.OpenUri(authenticator.GetInitialUrl());
        }
    }
}
