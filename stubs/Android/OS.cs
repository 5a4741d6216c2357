// Stands in for Android.OS and Android.Net of Mono.Android: bundles, build facts, storage folders, URIs and the
// device's network state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    /// <summary>
    /// A key/value map passed with intents and push messages.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public bool ContainsKey(string key) => Map.ContainsKey(key);

        /// <summary>
        /// 0 when the key is missing or holds no int.
        /// </summary>
        public int GetInt(string key) => Map.TryGetValue(key, out var v) && v is int i ? i : 0;

        /// <summary>
        /// Null when the key is missing or holds no string.
        /// </summary>
        public string GetString(string key) => Map.TryGetValue(key, out var v) ? v as string : null;
        public void PutInt(string key, int value) => Map[key] = value;
        public void PutString(string key, string value) => Map[key] = value;

        public override string ToString() =>
            "{" + string.Join(", ", Map.Select(p => p.Key + "=" + (p.Value is string[] a ? "[" + string.Join(", ", a) + "]" : p.Value))) + "}";
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33,
    }

    /// <summary>
    /// What the device reports about itself.
    /// </summary>
    public class Build : Java.Lang.Object
    {
        public static string Model => "BraraNor stand-in (" + System.Environment.MachineName + ")";

        public class VERSION : Java.Lang.Object
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
    }

    /// <summary>
    /// Shared ("external") storage sits in the "external" folder of the app's private folder; its standard folders
    /// exist, as on a phone.
    /// </summary>
    public class Environment : Java.Lang.Object
    {
        public static string DirectoryPictures { get; set; } = "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(App.Application.PrivateFolder, "external", type)).FullName);
    }

    /// <summary>
    /// The VM policy has nothing to check here; the installed policy is only kept.
    /// </summary>
    public class StrictMode : Java.Lang.Object
    {
        public static VmPolicy CurrentVmPolicy { get; private set; }
        public static void SetVmPolicy(VmPolicy policy) => CurrentVmPolicy = policy;

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}

namespace Android.Net
{
    /// <summary>
    /// An Android URI: scheme, host and path are read as written (the host keeps its case).
    /// </summary>
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            Scheme = colon > 0 ? text.Substring(0, colon) : null;
            string rest = colon > 0 ? text.Substring(colon + 1) : text;
            int end = rest.IndexOfAny(new[] { '?', '#' });
            string hierarchy = end < 0 ? rest : rest.Substring(0, end);
            if (hierarchy.StartsWith("//"))
            {
                int slash = hierarchy.IndexOf('/', 2);
                Host = slash < 0 ? hierarchy.Substring(2) : hierarchy.Substring(2, slash - 2);
                Path = slash < 0 ? "" : hierarchy.Substring(slash);
            }
            else
            {
                Path = hierarchy;
            }
        }

        public string Scheme { get; }
        public string Host { get; }
        public string Path { get; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + System.IO.Path.GetFullPath(file.Path));

        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));

        public override string ToString() => text;
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Ethernet = 9,
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type)
        {
            Type = type;
        }

        public ConnectivityType Type { get; }
        public bool IsConnected => ConnectivityManager.ActiveNetwork == Type;
    }

    /// <summary>
    /// Reports the device's one active network, which the device sets (Wi-Fi at start).
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Device hook: the network the device is on, or null when it is offline.
        /// </summary>
        public static ConnectivityType? ActiveNetwork { get; set; } = ConnectivityType.Wifi;
        public NetworkInfo ActiveNetworkInfo => ActiveNetwork.HasValue ? new NetworkInfo(ActiveNetwork.Value) : null;
        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) => new NetworkInfo(networkType);
    }
}
