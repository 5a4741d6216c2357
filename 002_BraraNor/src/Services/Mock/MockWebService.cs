using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace BraraNor.Services.Mock
{
    /// <summary>
    /// Base of the mock web services: replies are kept per URL and verb, and Execute answers with the
    /// reply kept under the empty URL, for GET when no body is sent and for POST when one is.
    /// </summary>
    public class MockWebService : IMockWebService
    {
        private readonly Dictionary<string, string> responses = new Dictionary<string, string>();

        public MockWebService()
        {
        }

        public void SetResponseData(string url, string response, HttpMethod httpMethod)
        {
            responses[Key(url, httpMethod)] = response;
        }

        public Task<string> Execute(string requestBody = null, CancellationToken cancellationToken = default(CancellationToken), string wsVersion = null)
        {
            var method = requestBody == null ? HttpMethod.Get : HttpMethod.Post;
            if (!responses.TryGetValue(Key(string.Empty, method), out var response))
            {
                throw new InvalidOperationException($"{GetType().Name} has no reply set for {method}.");
            }

            return Task.FromResult(response);
        }

        /// <summary>
        /// Reads an embedded resource of this assembly as text, e.g.
        /// "BraraNor.Services.Mock.Json.JhaFormDefinition.json".
        /// </summary>
        protected string JsonFromFile(string embeddedResourceName)
        {
            using (var stream = typeof(MockWebService).GetTypeInfo().Assembly.GetManifestResourceStream(embeddedResourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Key(string url, HttpMethod httpMethod)
        {
            return httpMethod.Method + " " + (url ?? string.Empty);
        }
    }
}
