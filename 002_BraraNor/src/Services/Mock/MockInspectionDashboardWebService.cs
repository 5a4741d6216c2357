/*
 * Mock inspection-dashboard service relying entirely on MockWebService for what it returns.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockInspectionDashboardWebService : MockWebService, IInspectionDashboardWebService
	{
		public MockInspectionDashboardWebService() : base() { }
	}
}
