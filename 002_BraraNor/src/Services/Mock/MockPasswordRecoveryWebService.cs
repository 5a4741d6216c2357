/*
 * Mock password-recovery service with no members of its own; MockWebService handles every call.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockPasswordRecoveryWebService : MockWebService, IPasswordRecoveryWebService
    {
        public MockPasswordRecoveryWebService() : base()
        {
        }
    }
}
