/*
 * Mock service for correcting inspection issues; all behaviour is inherited unchanged from
 * MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockInspectionIssuesCorrectWebService : MockWebService, IInspectionIssuesCorrectWebService
	{
		public MockInspectionIssuesCorrectWebService() : base() { }
	}
}
