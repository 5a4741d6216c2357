/*
 * Mock observation-upload service that adds no members, so MockWebService answers every call it
 * receives.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockInspectionObservationUploadWebService : MockWebService, IInspectionObservationUploadWebService
	{
		public MockInspectionObservationUploadWebService() : base() { }
	}
}
