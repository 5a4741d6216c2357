/*
 * Mock inspection-report sender; all behaviour is inherited unchanged from MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockSendInspectionReportWebService : MockWebService, ISendInspectionReportWebService
	{
		public MockSendInspectionReportWebService() : base() { }
	}
}
