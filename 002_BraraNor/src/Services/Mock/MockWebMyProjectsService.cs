/*
 * Mock projects service with no members of its own beyond MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockWebMyProjectsService : MockWebService, IMyProjectsWebService
	{
		public MockWebMyProjectsService() : base() { }
	}
}
