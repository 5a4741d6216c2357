/*
 * Mock category-group service that relies entirely on MockWebService for its responses.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockCategoryGroupWebService : MockWebService, ICategoryGroupWebService
	{
		public MockCategoryGroupWebService() : base() { }
	}
}
