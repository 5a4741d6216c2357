/*
 * Mock action-item query service that adds nothing, so every call is handled by MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockGetActionItemsWebService : MockWebService, IGetActionItemsWebService
    {
        public MockGetActionItemsWebService() : base()
        {
        }
    }
}
