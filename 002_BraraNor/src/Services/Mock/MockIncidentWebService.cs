/*
 * Mock incident service with no members of its own beyond MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockIncidentWebService : MockWebService, IIncidentWebService
	{
		public MockIncidentWebService() : base() { }
	}
}
