/*
 * Mock checklist service with no members of its own; MockWebService supplies its behaviour.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockChecklistWebService : MockWebService, IChecklistWebService
	{
		public MockChecklistWebService() : base() { }
	}
}
