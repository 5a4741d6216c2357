/*
 * Builds canned replies keyed by web service interface and hands them to the device as one JSON
 * command before logging in. Login, the first sync and the later screens then take their user,
 * zone, projects, checklist and QR groups from that data. The data is chained: the scanned group's
 * subcategory id must exist in the checklist for the group to list it.
 */
using AndroidDevice;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraNor.Tests.Mock
{
    /// <summary>
    /// Mock-service mode: with no server, the SetMockServiceData back-door makes the web services answer from
    /// the data given; the SwapQRScanService back-door makes a scan read group 1436.
    /// </summary>
    public class MockModeTests
    {
        [Fact]
        public void WithoutAServer_LoginAndSyncAnswerFromTheMockData_AndTheTestScannerShowsGroup1436()
        {
            var ok = new JObject { ["responseCode"] = 0 };
            // Reply wraps one response as a one-element array with an empty url, the HTTP method
            // and the response body.
            JArray Reply(string method, JObject response) => new JArray(new JObject { ["url"] = "", ["method"] = method, ["response"] = response });
            var data = new JObject
            {
                ["ILoginWebService"] = Reply("POST", JObject.Parse("{responseCode:0,username:'mock',token:'t',zoneName:'Mock Zone',zoneID:7,contactID:501,name:'Morgan Mock'}")),
                ["IMyZoneSettingsWebService"] = Reply("GET", ok),
                ["IChecklistWebService"] = Reply("GET", JObject.Parse("{responseCode:0,inspectionTypes:[{id:1,label:'Safety',concrete:true,categories:[{id:110,label:'Fall protection',categories:[{id:113,label:'Ladders'}]}]}]}")),
                ["ICategoryGroupWebService"] = Reply("GET", JObject.Parse("{responseCode:0,qrCodes:[{groupName:'Working at height',qrCode:1436,subCategories:[113]}]}")),
                ["IMyContractorsWebService"] = Reply("GET", JObject.Parse("{responseCode:0,results:[{id:1,name:'Mock Builders',contacts:[{id:501,firstName:'Morgan',lastName:'Mock'}]}]}")),
                ["IMyProjectsWebService"] = Reply("GET", JObject.Parse("{responseCode:0,results:[{id:41,region:'West',title:'Mock Harbor Tower'}]}")),
                ["IGetActionItemsWebService"] = Reply("POST", ok),
            };
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            // No server url is given, so the replies come from the mock data sent next.
            using var device = DeviceSession.Start(null);

            // Formatting.None keeps the JSON on one line so that it goes out as a single device
            // command.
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
            // The project picker offers only the one project from the mock data.
            Assert.Contains("List #SimpleItemSelectItemList:\n  - Mock Harbor Tower", device.Run("tap Required").Replace("\r", ""));
            device.Run("tap Mock Harbor Tower");
            device.Run("tap StartInspectionButton");
            device.Run("backdoor SwapQRScanService");
            Assert.Contains("group: Working at height\n    - Ladders", device.Run("tap QrCodeButton").Replace("\r", ""));
        }
    }
}
