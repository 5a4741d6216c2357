/*
 * Mock unreconciled-inspection service with no members of its own; MockWebService supplies all its
 * behaviour.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockInspectionUnreconciledWebService : MockWebService, IInspectionUnreconciledWebService
	{
		public MockInspectionUnreconciledWebService() : base() { }
		}
}
