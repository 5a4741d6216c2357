/*
 * Mock open-issues service that adds nothing and relies on MockWebService for its responses.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
   public class MockMyOpenIssuesWebService : MockWebService, IMyOpenIssuesWebService
   {
		public MockMyOpenIssuesWebService() : base() { }
   }
}
