using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.WebServices
{
    /// <summary>
    /// HTTP base of the web services: the URL is the EndpointUrlRoot setting (https:// unless the
    /// setting names its own scheme), then the version, then the operation path. A non-success status
    /// or an unreachable server becomes a WebException; a timeout stays a TaskCanceledException.
    /// </summary>
    public class WebDataService : BaseService
    {
        private const string AuthHeaderName = "snt-authorization";
        private const string LiteHeaderName = "snt-lite";

        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// The auth header that the sign-in services (SetAuthHeader) send with their request.
        /// </summary>
        protected KeyValuePair<string, string> AuthHeader { get; private set; }

        public WebDataService()
        {
        }

        public void SetAuthHeader(KeyValuePair<string, string> authHeader)
        {
            AuthHeader = authHeader;
        }

        /// <summary>
        /// GETs the operation with the current account's token.
        /// </summary>
        public async Task<string> GetAsync(string operationPath, CancellationToken cancellationToken, string version)
        {
            var request = CreateRequest(HttpMethod.Get, BuildUrl(operationPath, version), null, false, CurrentTokenHeader());
            var content = await SendRequestAsync(request, cancellationToken);
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Sends the JSON payload; a default authHeader (null key) sends no auth header.
        /// </summary>
        public async Task<string> SendAsync(string operation, string jsonPayload, HttpMethod method, string version, bool liteHeader, KeyValuePair<string, string> authHeader)
        {
            var request = CreateRequest(method, BuildUrl(operation, version), jsonPayload, liteHeader, authHeader);
            var content = await SendRequestAsync(request, CancellationToken.None);
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// The bytes at a full URL (e.g. an issue image the server links to), with the current
        /// account's token.
        /// </summary>
        public async Task<byte[]> GetBytesAsync(string url, CancellationToken cancellationToken)
        {
            var content = await SendRequestAsync(CreateRequest(HttpMethod.Get, url, null, false, CurrentTokenHeader()), cancellationToken);
            return await content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// For example "127.0.0.1:5080", "v1_1" and "/service/json/ConfigService/getAll" give
        /// https://127.0.0.1:5080/v1_1/service/json/ConfigService/getAll, while a root of
        /// "http://127.0.0.1:5080/" is used with its own scheme.
        /// </summary>
        internal static string BuildUrl(string operation, string version)
        {
            var root = SettingsService.Instance.EndpointUrlRoot.Trim().TrimEnd('/');
            if (!root.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !root.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                root = "https://" + root;
            }

            var versionPart = string.IsNullOrEmpty(version) ? string.Empty : "/" + version;
            return root + versionPart + operation;
        }

        private static KeyValuePair<string, string> CurrentTokenHeader()
        {
            return new KeyValuePair<string, string>(AuthHeaderName, "TOKEN " + LoginService.Instance.CurrentAccount?.RegistrationKey);
        }

        private static HttpRequestMessage CreateRequest(HttpMethod method, string url, string jsonPayload, bool liteHeader, KeyValuePair<string, string> authHeader)
        {
            var request = new HttpRequestMessage(method, url);
            if (authHeader.Key != null)
            {
                request.Headers.TryAddWithoutValidation(authHeader.Key, authHeader.Value);
            }

            if (liteHeader)
            {
                request.Headers.TryAddWithoutValidation(LiteHeaderName, "true");
            }

            if (jsonPayload != null)
            {
                request.Content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
            }

            return request;
        }

        /// <summary>
        /// Returns the reply's content, read into memory, once the status is a success.
        /// </summary>
        private async Task<HttpContent> SendRequestAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (request)
            {
                try
                {
                    var response = await client.SendAsync(request, cancellationToken);
                    ValidateHttpResponse(response);
                    return response.Content;
                }
                catch (HttpRequestException ex)
                {
                    await Log($"{request.Method} {request.RequestUri} failed: {ex.Message}");
                    throw new WebException(ex.Message, ex);
                }
            }
        }
    }
}
