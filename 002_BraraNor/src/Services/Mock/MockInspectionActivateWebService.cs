/*
 * Mock inspection-activation service whose behaviour is all inherited from MockWebService
 * unchanged.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockInspectionActivateWebService : MockWebService, IInspectionActivateWebService
	{
		public MockInspectionActivateWebService() : base() { }
	}
}
