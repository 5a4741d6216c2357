using AndroidDevice;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using BraraNor.Interfaces;
using BraraNor.Services;
using BraraNor.ServiceModel;
using BraraNor.Tests.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BraraNor.Tests.Web
{
    /// <summary>
    /// The zone server (stubs/Server) run as its own process on a free loopback port, with its seed
    /// data and nothing kept after it stops.
    /// </summary>
    internal sealed class ZoneServer : IDisposable
    {
        private readonly Process process;

        public ZoneServer()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(ServerDll());
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add("http://127.0.0.1:0");
            process = Process.Start(start);

            string line;
            while (Url == null && (line = process.StandardOutput.ReadLine()) != null)
            {
                var at = line.IndexOf("Now listening on: ", StringComparison.Ordinal);
                Url = at < 0 ? null : line.Substring(at + 18).Trim();
            }
            if (Url == null)
            {
                throw new InvalidOperationException("The zone server did not start.");
            }
            _ = process.StandardOutput.ReadToEndAsync();
        }

        public string Url { get; }

        /// <summary>
        /// Everything the server holds (seed and uploads).
        /// </summary>
        public async Task<JObject> State()
        {
            using (var client = new HttpClient())
            {
                return JObject.Parse(await client.GetStringAsync(Url + "/admin/state"));
            }
        }

        /// <summary>
        /// Starts the app with a fresh private folder, points it at a new server and signs in as
        /// jsmith through the app's LoginService.
        /// </summary>
        public static async Task<ZoneServer> StartSignedIn()
        {
            StartApp();
            var server = new ZoneServer();
            SettingsService.Instance.EndpointUrlRoot = server.Url;
            await LoginService.Instance.LoginAsync(new RegistrationRequest("jsmith", "Safety#2024", null, "demo.braranor.example", "device-1"));
            return server;
        }

        /// <summary>
        /// Starts the device pointed at this server (on the given private folder, else a fresh one), logs jsmith in
        /// through the login page and waits until the login page and the first sync's page have closed.
        /// </summary>
        public DeviceSession StartLoggedIn(string password = "Safety#2024", string dataDir = null)
        {
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            var device = DeviceSession.Start(Url, dataDir);
            device.Run("enter UserNameEntry jsmith");
            device.Run("enter PasswordEntry " + password);
            device.Run("enter ServerUrlEntry demo.braranor.example");
            WaitWhileSyncing(device, device.Run("tap LoginButton"));
            return device;
        }

        /// <summary>
        /// From the menu, starts a new inspection of the project; returns the screen then (the checklist).
        /// </summary>
        public static string StartInspection(DeviceSession device, string project)
        {
            device.Run("menu");
            device.Run("tap Inspections");
            device.Run("tap NewInspection");
            device.Run("tap Required");
            device.Run("tap " + project);
            return device.Run("tap StartInspectionButton");
        }

        /// <summary>
        /// Waits, up to half a minute, while the login page or the sync page is on top; returns the screen then.
        /// </summary>
        public static string WaitWhileSyncing(DeviceSession device, string screen)
        {
            for (int i = 0; i < 30 && (screen.Contains("[SyncPage]") || screen.Contains("[LoginPage] (top)")); i++)
            {
                screen = device.Run("wait 1");
            }
            return screen;
        }

        /// <summary>
        /// The app as TestApp starts it, online.
        /// </summary>
        public static void StartApp()
        {
            TestApp.Start();
            DependencyService.Register<IConnectivity, Online>();
        }

        public void Dispose()
        {
            process.Kill(true);
            process.Dispose();
        }

        /// <summary>
        /// stubs/Server/bin/&lt;configuration&gt;/net10.0/BraraNor.Server.dll, built with this project.
        /// </summary>
        private static string ServerDll()
        {
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            var dir = bin;
            while (!File.Exists(Path.Combine(dir.FullName, "BraraNor.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "stubs", "Server", "bin", bin.Parent.Name, bin.Name, "BraraNor.Server.dll");
        }

        private class Online : IConnectivity
        {
            public InternetConnectionType InternetConnectionType => InternetConnectionType.Wifi;

            public bool IsInternetAvailable() => true;
        }
    }
}
