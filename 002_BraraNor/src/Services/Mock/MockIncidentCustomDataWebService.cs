/*
 * Mock incident custom-data service; MockWebService supplies all behaviour without changes.
 */
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockIncidentCustomDataWebService : MockWebService, IIncidentCustomDataWebService
	{
		public MockIncidentCustomDataWebService () : base(){ }
	}
}
