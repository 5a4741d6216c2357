/*
 * Describes a native HTTP request: the caller sets the Url, Headers, JsonPayload and timeout, then
 * awaits the response text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraraNor.Interfaces
{
    public interface INativeWebRequest
    {
        /// <summary>
        /// The method defaults to "GET" when no httpMethod is given.
        /// </summary>
        Task<string> GetJsonResponse(string httpMethod = "GET");

        Dictionary<string, string> Headers { get; set; }

        string Url { get; set; }

        string JsonPayload { get; set; }

        double TimeoutSeconds { get; set; }
    }
}
