/*
 * Mock handheld-settings service whose behaviour comes entirely from the MockWebService base
 * class.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockHandheldSettingsWebService : MockWebService, IHandheldSettingsWebService
	{
		public MockHandheldSettingsWebService() : base() { }
	}
}
