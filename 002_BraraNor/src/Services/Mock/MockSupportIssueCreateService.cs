/*
 * Mock support-issue creation service; MockWebService supplies all behaviour, with nothing added
 * here.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockSupportIssueCreateService : MockWebService, ISupportIssueCreateWebService
	{
		public MockSupportIssueCreateService() : base() { }
		}
}
