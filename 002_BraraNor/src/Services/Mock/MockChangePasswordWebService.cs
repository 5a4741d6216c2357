/*
 * Mock password-change service; all behaviour is inherited unchanged from MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockChangePasswordWebService : MockWebService, IChangePasswordWebService
    {
        public MockChangePasswordWebService() : base() { }
    }
}
