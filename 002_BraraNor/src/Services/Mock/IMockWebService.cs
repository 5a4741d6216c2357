/*
 * Extends the web service contract with a call that sets response data for a URL and an HTTP
 * method.
 */
using BraraNor.Services.Abstraction;
using System.Net.Http;

namespace BraraNor.Services.Mock
{
    public interface IMockWebService : IWebService
    {
        void SetResponseData(string url, string response, HttpMethod httpMethod);
    }
}
