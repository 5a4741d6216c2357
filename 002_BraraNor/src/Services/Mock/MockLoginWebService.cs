/*
 * Mock login service whose calls are handled by MockWebService; its SetAuthHeader discards the
 * header, so nothing set there changes later responses.
 */
using System.Collections.Generic;
using BraraNor.Services.Abstraction;
namespace BraraNor.Services.Mock
{
	public class MockLoginWebService:MockWebService,ILoginWebService
	{
        public void SetAuthHeader(KeyValuePair<string, string> authHeader)
        {
        }

        public MockLoginWebService():base(){}
	}
}
