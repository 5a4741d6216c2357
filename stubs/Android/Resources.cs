// Stands in for Android.Content.Res, Android.Content.PM and Android.Util of Mono.Android: the installed package
// (read from the app's Properties/AndroidManifest.xml), its resources (read from the app's own Resources/ folder,
// ids matched to names through the app's generated Resource class) and the screen's metrics.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources and the device's one screen.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// The device's resources; every context shares them, and so the one screen.
        /// </summary>
        public static Resources System { get; } = new Resources();
        static readonly ConcurrentDictionary<string, Dictionary<string, string>> stringFiles = new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// A phone screen, 1080 x 1920 pixels at density 3; the device turns it.
        /// </summary>
        public virtual Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3 };

        /// <summary>
        /// The value of a string in Resources/values/strings.xml.
        /// </summary>
        public virtual string GetString(int id)
        {
            string name = NameOf("String", id);
            string file = Path.Combine(Application.PackageDirectory ?? "", "Resources", "values", "strings.xml");
            var strings = stringFiles.GetOrAdd(file, f => XDocument.Load(f).Root.Elements("string")
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n")));
            return strings.TryGetValue(name, out var value) ? value : throw new NotFoundException("String resource " + name + " is not in " + file);
        }

        /// <summary>
        /// The id of a resource by its name and type ("drawable", "string", ...), or 0 when there is none.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var field = Kind(defType)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field != null ? (int)field.GetValue(null) : 0;
        }

        /// <summary>
        /// A drawable from Resources/drawable: a BitmapDrawable when its file is an image this device decodes.
        /// </summary>
        public Graphics.Drawables.Drawable GetDrawable(int id)
        {
            string name = NameOf("Drawable", id);
            string folder = Path.Combine(Application.PackageDirectory ?? "", "Resources", "drawable");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").FirstOrDefault() : null;
            if (file == null)
            {
                throw new NotFoundException("Drawable " + name + " is not in " + folder);
            }
            var bitmap = Graphics.BitmapFactory.DecodeFile(file, null);
            return bitmap != null ? new Graphics.Drawables.BitmapDrawable(bitmap) : new Graphics.Drawables.Drawable();
        }

        static Type Kind(string kind)
        {
            var resource = ActivityThread.AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
            return resource?.GetNestedType(char.ToUpperInvariant(kind[0]) + kind.Substring(1), BindingFlags.Public);
        }

        static string NameOf(string kind, int id)
        {
            var field = Kind(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.GetValue(null) is int v && v == id);
            return field?.Name ?? throw new NotFoundException(kind + " resource #0x" + id.ToString("x") + " is not in the app's Resource class");
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    /// <summary>
    /// One component that an intent resolves to.
    /// </summary>
    public class ResolveInfo : Java.Lang.Object
    {
        internal ResolveInfo(Type component)
        {
            Name = component.FullName;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The installed app: its manifest (Properties/AndroidManifest.xml in the package folder) and its components.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var package = ActivityThread.Package;
            if (packageName != package.Name)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo { PackageName = package.Name, VersionCode = package.VersionCode, VersionName = package.VersionName };
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            ActivityThread.Resolve<Activity>(intent).Select(t => new ResolveInfo(t)).ToList();

        public IList<ResolveInfo> QueryIntentServices(Intent intent, PackageInfoFlags flags) =>
            ActivityThread.Resolve<Service>(intent).Select(t => new ResolveInfo(t)).ToList();

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    /// <summary>
    /// What the manifest says about the package.
    /// </summary>
    internal sealed class Package
    {
        public string Name;
        public string VersionName;
        public int VersionCode;

        /// <summary>
        /// Read from Properties/AndroidManifest.xml in the package folder; without one, the app assembly's name
        /// and version stand for them.
        /// </summary>
        internal static Package Read(string packageDirectory, Assembly app)
        {
            string file = Path.Combine(packageDirectory ?? "", "Properties", "AndroidManifest.xml");
            var assemblyName = app?.GetName();
            if (!File.Exists(file))
            {
                return new Package { Name = assemblyName?.Name ?? "app", VersionName = assemblyName?.Version?.ToString(3) ?? "1.0", VersionCode = 1 };
            }
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(file).Root;
            return new Package
            {
                Name = (string)root.Attribute("package") ?? assemblyName?.Name,
                VersionName = (string)root.Attribute(android + "versionName") ?? "1.0",
                VersionCode = int.TryParse((string)root.Attribute(android + "versionCode"), out var code) ? code : 1,
            };
        }
    }
}
