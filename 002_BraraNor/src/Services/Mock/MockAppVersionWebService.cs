/*
 * Mock app-version service with no members of its own; MockWebService supplies every response.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockAppVersionWebService : MockWebService, IAppVersionWebService
	{
		public MockAppVersionWebService() : base() { }
	}
}
