/*
 * Mock action-item progress service that adds nothing of its own, so all behaviour comes from
 * MockWebService.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockActionItemProgressWebService : MockWebService, IActionItemProgressWebService
    {
        public MockActionItemProgressWebService() : base()
        {
        }
    }
}
