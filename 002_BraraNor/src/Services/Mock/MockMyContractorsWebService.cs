/*
 * Mock contractors service; all of its behaviour is inherited from MockWebService unchanged.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockMyContractorsWebService : MockWebService, IMyContractorsWebService
	{
		public MockMyContractorsWebService() : base() { }
	}
}
