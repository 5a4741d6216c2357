/*
 * Mock password-policy service that takes its responses from MockWebService; SetAuthHeader is an
 * empty body, so an auth header passed to it is dropped and has no effect.
 */
using System.Collections.Generic;
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockPasswordPolicyWebService : MockWebService, IPasswordPolicyWebService
    {
        public void SetAuthHeader(KeyValuePair<string, string> authHeader)
        {
        }

        public MockPasswordPolicyWebService() : base()
        {
        }
    }
}
