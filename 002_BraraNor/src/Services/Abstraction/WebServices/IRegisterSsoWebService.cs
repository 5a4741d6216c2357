/*
 * Extends the web service contract with a call that sets one authentication header, given as a key
 * and value pair.
 */
using BraraNor.Services.Abstraction;
using System.Collections.Generic;

namespace BraraNor.Services.Abstraction.WebServices
{
    public interface IRegisterSsoWebService : IWebService
    {
        void SetAuthHeader(KeyValuePair<string, string> authHeader);
    }
}
