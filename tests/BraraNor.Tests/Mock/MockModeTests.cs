using AndroidDevice;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraNor.Tests.Mock
{
    /// <summary>
    /// Mock-service mode: with no server, the SetMockServiceData back-door makes the web services answer from
    /// the data given.
    /// </summary>
    public class MockModeTests : System.IDisposable
    {
        public void Dispose()
        {
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Tests.Core.FileSettingsStore>();
        }

        [Fact]
        public void WithoutAServer_LoginAndSyncAnswerFromTheMockData()
        {
            var ok = new JObject { ["responseCode"] = 0 };
            JArray Reply(string method, JObject response) => new JArray(new JObject { ["url"] = "", ["method"] = method, ["response"] = response });
            var data = new JObject
            {
                ["ILoginWebService"] = Reply("POST", JObject.Parse("{responseCode:0,username:'mock',token:'t',zoneName:'Mock Zone',zoneID:7,contactID:501,name:'Morgan Mock'}")),
                ["IMyZoneSettingsWebService"] = Reply("GET", ok),
                ["IChecklistWebService"] = Reply("GET", ok),
                ["ICategoryGroupWebService"] = Reply("GET", ok),
                ["IMyContractorsWebService"] = Reply("GET", ok),
                ["IMyProjectsWebService"] = Reply("GET", JObject.Parse("{responseCode:0,results:[{id:41,region:'West',title:'Mock Harbor Tower'}]}")),
                ["IGetActionItemsWebService"] = Reply("POST", ok),
            };
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            using var device = DeviceSession.Start(null);

            device.Run("backdoor SetMockServiceData " + data.ToString(Newtonsoft.Json.Formatting.None));
            device.Run("enter UserNameEntry mock");
            device.Run("enter PasswordEntry secret");
            device.Run("enter ServerUrlEntry mock.example");
            var screen = device.Run("tap LoginButton");
            for (int i = 0; i < 30 && screen.Contains("[SyncPage]"); i++)
            {
                screen = device.Run("wait 1");
            }
            Assert.Contains("(Morgan Mock | Mock Zone) #MenuHeader", device.Run("menu"));
            device.Run("tap Inspections");
            device.Run("tap NewInspection");
            Assert.Contains("List #SimpleItemSelectItemList:\n  - Mock Harbor Tower", device.Run("tap Required").Replace("\r", ""));
        }
    }
}
