/*
 * Mock service for marking inspections inactive; it adds nothing, so MockWebService handles every
 * call.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockInspectionAsInactiveWebService : MockWebService, IInspectionAsInactiveWebService
	{
		public MockInspectionAsInactiveWebService() : base() { }
		}
}
