/*
 * Mock JHA definition service: the constructor uses JsonFromFile to read the named JSON resource
 * and registers it with SetResponseData as the GET response that MockWebService serves.
 */
using System.Net.Http;
using BraraNor.Services.Abstraction.WebServices;

namespace BraraNor.Services.Mock
{
    public class MockJhaDefinitionWebService : MockWebService, IJhaDefinitionWebService
    {
        public MockJhaDefinitionWebService() : base()
        {
            SetResponseData(string.Empty, JsonFromFile("BraraNor.Services.Mock.Json.JhaFormDefinition.json"), HttpMethod.Get);
        }
    }
}
