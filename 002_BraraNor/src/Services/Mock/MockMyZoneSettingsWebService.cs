/*
 * Mock zone-settings service whose responses all come from MockWebService, with nothing added.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockMyZoneSettingsWebService : MockWebService, IMyZoneSettingsWebService
	{
		public MockMyZoneSettingsWebService() : base(){ }
	}
}
