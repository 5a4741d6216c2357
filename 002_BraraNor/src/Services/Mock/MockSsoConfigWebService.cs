/*
 * Mock SSO configuration service relying entirely on MockWebService for what it returns.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockSsoConfigWebService : MockWebService, ISsoConfigWebService
    {
        public MockSsoConfigWebService() : base()
        {
        }
    }
}
