using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BraraNor.Services;
using BraraNor.Utility;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraraNor.Tests.Core
{
    /// <summary>
    /// Starts the shared code as the app does, with a fresh private folder; the platform parts the
    /// Android head provides are the small doubles below until that head is in the build.
    /// </summary>
    internal static class TestApp
    {
        /// <summary>
        /// Static for the whole test process, so platform services are set at most once across all
        /// Start calls, and any set by another test are left in place.
        /// </summary>
        private static bool platformReady;

        public static string Start()
        {
            // A new GUID-named folder on every call, so no test sees files left by an earlier one.
            var home = Path.Combine(Path.GetTempPath(), "braranor-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            // Folder lookups based on these variables, including the Personal folder that
            // FileSettingsStore writes to, resolve inside the new home.
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "Documents")).FullName);

            if (!platformReady)
            {
                try
                {
                    // Reading the property throws InvalidOperationException when no platform
                    // services were set, and that is the cue to install the doubles.
                    _ = Device.PlatformServices;
                }
                catch (InvalidOperationException)
                {
                    Device.PlatformServices = new TestPlatformServices();
                }

                platformReady = true;
            }

            // Registered on every start. The store holds no state of its own and reads the file of
            // the current folder each time.
            DependencyService.Register<ISettingsStore, FileSettingsStore>();

            // Clearing before registering drops shared instances made against the previous folder,
            // so services such as login and settings are created anew.
            ServiceLocator.Current.UnregisterAll();
            App.RegisterServices();
            // Returned so that a caller can delete the folder when it is done.
            return home;
        }

        /// <summary>
        /// Main-thread work runs at once (TestPlatformServices) until the result is disposed, when a
        /// device's own main thread, if one was set, is put back.
        /// </summary>
        public static IDisposable RunMainThreadInline()
        {
            // Stays null when nothing was set, and then disposal leaves the inline services in
            // place.
            IPlatformServices device = null;
            try
            {
                device = Device.PlatformServices;
            }
            catch (InvalidOperationException)
            {
            }
            // Replaces whatever was set, so main-thread work runs synchronously until the result
            // is disposed.
            Device.PlatformServices = new TestPlatformServices();
            return new Restore(() =>
            {
                if (device != null)
                {
                    Device.PlatformServices = device;
                }
            });
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action restore;

            public Restore(Action restore) => this.restore = restore;

            /// <summary>
            /// Runs the restore action each time it is called, so dispose the result only once.
            /// </summary>
            public void Dispose() => restore();
        }
    }

    /// <summary>
    /// Key/value settings kept in a file of the private folder, as the device keeps its preferences.
    /// </summary>
    internal class FileSettingsStore : ISettingsStore
    {
        /// <summary>
        /// Resolved on every access, so it follows the folder of the latest Start.
        /// </summary>
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "settings.json");

        /// <summary>
        /// The whole file is read on each call. A missing file reads as no keys at all, and the
        /// getters and SettingExists report every key as absent.
        /// </summary>
        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        /// <summary>
        /// Reads, modifies and rewrites the whole file, so every change writes out all keys.
        /// </summary>
        private static void Change(Action<Dictionary<string, string>> change)
        {
            var values = Read();
            change(values);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public void SetValueForKey(string settingsKey, string settingsValue) => Change(v => v[settingsKey] = settingsValue);

        /// <summary>
        /// A missing key gives an empty string, never null.
        /// </summary>
        public string GetValueForKey(string settingsKey) => Read().TryGetValue(settingsKey, out var value) ? value : string.Empty;

        public void LaunchSettingsPage()
        {
        }

        /// <summary>
        /// A null value removes the key, so SettingExists turns false and GetBoolValueForKey gives
        /// null again.
        /// </summary>
        public void SetBoolValueForKey(string key, bool? boolValue) => Change(v =>
        {
            if (boolValue.HasValue) v[key] = boolValue.Value.ToString();
            else v.Remove(key);
        });

        /// <summary>
        /// Stored bools are the True/False text of bool.ToString, which bool.Parse reads back.
        /// </summary>
        public bool? GetBoolValueForKey(string key) => Read().TryGetValue(key, out var value) ? bool.Parse(value) : (bool?)null;

        public bool SettingExists(string key) => Read().ContainsKey(key);
    }

    /// <summary>
    /// What Xamarin.Forms needs from a platform to find DependencyService implementations and run
    /// main-thread work (inline).
    /// </summary>
    internal class TestPlatformServices : IPlatformServices
    {
        /// <summary>
        /// With no invoke required, and with BeginInvokeOnMainThread calling the action directly,
        /// main-thread work has finished before the call returns.
        /// </summary>
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Members that no test should reach throw NotSupportedException instead of faking a
        /// result.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        /// <summary>
        /// A fixed 14 for every named font size.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }
}
