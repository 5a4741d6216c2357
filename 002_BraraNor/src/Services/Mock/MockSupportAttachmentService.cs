/*
 * Mock support-attachment service whose behaviour comes wholly from MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockSupportAttachmentService : MockWebService, ISupportIssueAttachmentWebService
	{
		public MockSupportAttachmentService() : base() { }
	}
}
