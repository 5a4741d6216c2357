/*
 * Extends the web service contract with a call that sets one authentication header.
 */
using System.Collections.Generic;

namespace BraraNor.Services.Abstraction
{
    public interface ILoginWebService : IWebService
    {
        void SetAuthHeader(KeyValuePair<string, string> authHeader);
    }
}
