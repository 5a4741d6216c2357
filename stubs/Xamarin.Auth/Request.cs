// Stands in for Xamarin.Auth's Request, OAuth2Request and Response: an HTTP request made for an account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    /// <summary>
    /// One HTTP request. The message is built once, so a subclass can add headers to it before
    /// GetResponseAsync sends it.
    /// </summary>
    public class Request
    {
        private static readonly HttpClient Client = new HttpClient();

        private HttpRequestMessage preparedRequest;

        public Request(string method, Uri url, IDictionary<string, string> parameters = null, Account account = null)
        {
            Method = method;
            Url = url;
            Parameters = parameters ?? new Dictionary<string, string>();
            Account = account;
        }

        public string Method { get; }

        public Uri Url { get; }

        public IDictionary<string, string> Parameters { get; }

        public virtual Account Account { get; set; }

        /// <summary>
        /// GET and DELETE carry the parameters in the query string; other methods send them as a form.
        /// </summary>
        protected virtual HttpRequestMessage GetPreparedWebRequest()
        {
            if (preparedRequest != null)
            {
                return preparedRequest;
            }

            var method = new HttpMethod(Method.ToUpperInvariant());
            var inQuery = method == HttpMethod.Get || method == HttpMethod.Delete;
            var url = Url;
            if (inQuery && Parameters.Count > 0)
            {
                var query = string.Join("&", Parameters.Select(p => WebUtility.UrlEncode(p.Key) + "=" + WebUtility.UrlEncode(p.Value)));
                url = new UriBuilder(Url) { Query = string.IsNullOrEmpty(Url.Query) ? query : Url.Query.TrimStart('?') + "&" + query }.Uri;
            }

            preparedRequest = new HttpRequestMessage(method, url);
            if (!inQuery)
            {
                preparedRequest.Content = new FormUrlEncodedContent(Parameters);
            }

            return preparedRequest;
        }

        public virtual async Task<Response> GetResponseAsync(CancellationToken cancellationToken)
        {
            var message = await Client.SendAsync(GetPreparedWebRequest(), cancellationToken).ConfigureAwait(false);
            return new Response(message);
        }
    }

    /// <summary>
    /// A request made on behalf of an account signed in through OAuth 2.
    /// </summary>
    public class OAuth2Request : Request
    {
        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
            : base(method, url, parameters, account)
        {
        }
    }

    /// <summary>
    /// The answer to a Request.
    /// </summary>
    public class Response
    {
        private readonly HttpResponseMessage message;

        public Response(HttpResponseMessage message)
        {
            this.message = message;
        }

        public HttpStatusCode StatusCode => message.StatusCode;

        public Task<string> GetResponseTextAsync()
        {
            return message.Content.ReadAsStringAsync();
        }
    }
}
