/*
 * Shared helpers for service classes that talk to the web backend: a connectivity check, JSON
 * serialization of request objects, HTTP status validation, logging and two request paths.
 * SendDataAndGetJsonResponse builds an auth header from the current account's registration key and
 * hands the payload to WebDataService with PUT or POST. Fetch runs a service resolved from
 * ServiceLocator through Execute, which turns transport failures and timeouts into app exceptions,
 * then deserializes and validates the reply.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BraraNor.Converters;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Services.Exceptions;
using BraraNor.Services.WebServices;
using BraraNor.Resources;
using BraraNor.ServiceModel;
using BraraNor.Services.Abstraction;

using Xamarin.Forms;

namespace BraraNor.Services
{
    public class BaseService
    {
        protected const string METHOD_PUT = "PUT";
        protected const string METHOD_POST = "POST";

        /// <summary>
        /// Signals no connection by throwing ConnectionException, so the true result only means the
        /// check passed.
        /// </summary>
        internal bool CheckConnection()
        {
            var connectionService = DependencyService.Get<IConnectivity>();

            if (!connectionService.IsInternetAvailable())
            {
                throw new ConnectionException();
            }

            return true;
        }

        /// <summary>
        /// WebDataService receives the negation of overrideLiteHeader, so passing true here sends
        /// false on.
        /// </summary>
        protected async Task<string> SendDataAndGetJsonResponse(string operation, string jsonPayload,  bool overrideLiteHeader, bool addAuthHeader = true , string version = "v1_1", string method = METHOD_PUT)
        {
            var account = LoginService.Instance.CurrentAccount;

            // With addAuthHeader false, a default pair with null key and value is passed. With no
            // logged-in account, the value is just "TOKEN ".
            var authHeader = !addAuthHeader ? default : new KeyValuePair<string, string>("snt-authorization", "TOKEN " + account?.RegistrationKey);
            // Any method other than exactly "PUT" or "POST" throws ArgumentException before a
            // request is sent.
            var httpMethod = GetMethod(method);

            return await (new WebDataService()).SendAsync(operation, jsonPayload, httpMethod,  version, !overrideLiteHeader, authHeader);
        }

        protected string PrepareJson(object obj)
        {
            using (var textWriter = new StringWriter())
            {
                using (var writer = new JsonTextWriter(textWriter))
                {
                    // Null properties are left out of the JSON, and DateTime values are written
                    // through UtcMillisecondsDateTimeConverter.
                    var serializer = new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore };
                    serializer.Converters.Add(new UtcMillisecondsDateTimeConverter());
                    serializer.Serialize(writer, obj);

                    return textWriter.ToString();
                }
            }
        }

        protected bool ValidateHttpResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The message joins the status name and reason phrase, e.g. "NotFound - Not Found"
                // for a 404 with the usual phrase.
                throw new WebException(string.Format("{0} - {1}", response.StatusCode, response.ReasonPhrase));
            }

            return true;
        }

        protected async Task Log(string message)
        {
            await BraraNor.Logging.Log.Instance.Write(message);
        }

        /// <summary>
        /// Calls the web service and returns its validated reply.
        /// </summary>
        protected async Task<TResponse> Fetch<TService, TResponse>(CancellationToken cancelToken, string requestBody = null)
            where TService : IWebService
            where TResponse : BaseWebServiceResponse
        {
            // Execute's exception mapping applies before deserialization; Validate then checks the
            // typed reply before it is returned.
            var response = JsonConvert.DeserializeObject<TResponse>(await Execute<TService>(requestBody, cancelToken));
            response.Validate();
            return response;
        }

        /// <summary>
        /// A server that cannot be reached (or answers with an HTTP error) gives ConnectionException
        /// and one that does not answer in time WebServiceTimeoutException, whose messages the pages
        /// show, as a login does; a cancel asked for through cancelToken stays a cancel.
        /// </summary>
        protected async Task<string> Execute<TService>(string requestBody, CancellationToken cancelToken)
            where TService : IWebService
        {
            try
            {
                // The service is resolved from ServiceLocator.Current on every call.
                return await ServiceLocator.Current.Get<TService>().Execute(requestBody, cancelToken);
            }
            catch (WebException ex)
            {
                await Log(typeof(TService).Name + " failed - WebException - " + ex.Message);
                // The WebException message goes only to the log; the ConnectionException thrown
                // here carries none of it.
                throw new ConnectionException();
            }
            catch (TaskCanceledException) when (!cancelToken.IsCancellationRequested)
            {
                // A TaskCanceledException without a cancel request on cancelToken is treated as a
                // timeout; when the token was cancelled, the filter lets the exception pass
                // through unchanged.
                throw new WebServiceTimeoutException();
            }
        }

        /// <summary>
        /// The comparison is case-sensitive, so "put" or "Post" also throw.
        /// </summary>
        private HttpMethod GetMethod(string method)
        {
            HttpMethod httpMethod;

            if (method.Equals(METHOD_PUT))
            {
                httpMethod = HttpMethod.Put;
            }
            else if(method.Equals(METHOD_POST))
            {
                httpMethod = HttpMethod.Post;
            }
            else
            {
                throw new ArgumentException("Method must be PUT or POST");
            }

            return httpMethod;
        }
    }
}
