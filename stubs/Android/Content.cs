// Stands in for Android.Content of Mono.Android: contexts, intents and SharedPreferences. Preferences are kept in
// XML files under the app's private folder (shared_prefs/NAME.xml), so settings survive restarts.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// The app's view of the device. Activities, services and the application are contexts.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => ActivityThread.Package.Name;
        public virtual PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public virtual Res.Resources Resources => Res.Resources.System;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public string GetString(int resId) => Resources.GetString(resId);
        public Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Net.ConnectivityManager();
                case NotificationService: return NotificationManager.Instance;
                default: return null;
            }
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
        public virtual void StartActivity(Intent intent) => ActivityThread.StartActivity(intent);
        public virtual ComponentName StartService(Intent service) => ActivityThread.StartService(service);
        public virtual bool StopService(Intent name) => ActivityThread.StopService(name);
    }

    public class ContextWrapper : Context
    {
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }
        public string ClassName { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A request to start an activity or service: explicit (a component class) or implicit (an action and data).
    /// </summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle extras;

        public Intent()
        {
        }

        /// <summary>
        /// packageContext is ignored in this stub and only the type is kept, whereas Android reads
        /// the package name from the context to build the intent's component.
        /// </summary>
        public Intent(Context packageContext, System.Type type)
        {
            ComponentType = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The class an explicit intent names; null for an implicit one.
        /// </summary>
        public System.Type ComponentType { get; }
        public string Action { get; private set; }
        public virtual Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// A copy of the extras, or null when none were put.
        /// </summary>
        public virtual Bundle Extras
        {
            get
            {
                if (extras == null)
                {
                    return null;
                }
                var copy = new Bundle();
                foreach (var pair in extras.Map)
                {
                    copy.Map[pair.Key] = pair.Value;
                }
                return copy;
            }
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Put(ExtraIntent, target);
            chooser.Put(ExtraTitle, title);
            return chooser;
        }

        public virtual Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public virtual Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>
        /// Setting the data here keeps any type already set; Android's setData clears the type, and
        /// its setType likewise clears the data, which SetType below does not.
        /// </summary>
        public virtual Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public virtual Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public virtual Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public virtual Intent PutExtra(string name, int value) => Put(name, value);
        public virtual Intent PutExtra(string name, string value) => Put(name, value);
        public virtual Intent PutExtra(string name, string[] value) => Put(name, value);

        public virtual Intent PutExtras(Bundle extras)
        {
            foreach (var pair in extras.Map)
            {
                Put(pair.Key, pair.Value);
            }
            return this;
        }

        public virtual int GetIntExtra(string name, int defaultValue) =>
            extras != null && extras.Map.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public virtual string GetStringExtra(string name) => extras?.GetString(name);

        Intent Put(string name, object value)
        {
            (extras ??= new Bundle()).Map[name] = value;
            return this;
        }

        public override string ToString() =>
            "Intent {" + string.Join(" ", new[]
            {
                Action != null ? "act=" + Action : null,
                Data != null ? "dat=" + Data : null,
                Type != null ? "typ=" + Type : null,
                ComponentType != null ? "cmp=" + ComponentType.Name : null,
                extras != null ? "extras=" + extras : null,
            }.Where(s => s != null)) + "}";
    }

    /// <summary>
    /// The columns of one content row.
    /// </summary>
    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void Put(string key, double value) => Values[key] = value;
        public void Put(string key, string value) => Values[key] = value;
    }

    /// <summary>
    /// The device's content providers, kept in memory as rows per content URI (the media store's gallery among them).
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        readonly Dictionary<string, List<ContentValues>> tables = new Dictionary<string, List<ContentValues>>();

        public Net.Uri Insert(Net.Uri url, ContentValues values)
        {
            lock (tables)
            {
                if (!tables.TryGetValue(url.ToString(), out var rows))
                {
                    tables[url.ToString()] = rows = new List<ContentValues>();
                }
                rows.Add(values);
                return Net.Uri.Parse(url + "/" + rows.Count);
            }
        }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool Contains(string key);

        bool GetBoolean(string key, bool defValue);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        bool Commit();
    }

    /// <summary>
    /// One preferences file, loaded once per process and written whole on each commit, in Android's own XML form.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly ConcurrentDictionary<string, SharedPreferences> open = new ConcurrentDictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        SharedPreferences(string file)
        {
            this.file = file;
            if (System.IO.File.Exists(file))
            {
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    string name = (string)e.Attribute("name");
                    map[name] = e.Name.LocalName == "boolean" ? (object)(bool)e.Attribute("value") : e.Value;
                }
            }
        }

        /// <summary>
        /// The file lives in the private folder as it is now, so a test that changes HOME gets fresh preferences.
        /// </summary>
        internal static SharedPreferences Open(string name)
        {
            string folder = Path.Combine(Application.PrivateFolder, "shared_prefs");
            return open.GetOrAdd(Path.Combine(folder, name + ".xml"), f => new SharedPreferences(f));
        }

        public bool Contains(string key)
        {
            lock (map)
            {
                return map.ContainsKey(key);
            }
        }

        public bool GetBoolean(string key, bool defValue)
        {
            lock (map)
            {
                // A value of another type under the key gives defValue in this stub, unlike
                // Android, which throws ClassCastException.
                return map.TryGetValue(key, out var v) && v is bool b ? b : defValue;
            }
        }

        public string GetString(string key, string defValue)
        {
            lock (map)
            {
                // As with booleans, a stored value that is not a string gives defValue here, where
                // Android throws ClassCastException.
                return map.TryGetValue(key, out var v) && v is string s ? s : defValue;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        internal void Clear()
        {
            lock (map)
            {
                map.Clear();
                System.IO.File.Delete(file);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<(string Key, object Value, bool Remove)> changes = new List<(string, object, bool)>();

            public Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Add(key, value, false);
            public ISharedPreferencesEditor PutString(string key, string value) => Add(key, value, value == null);
            public ISharedPreferencesEditor Remove(string key) => Add(key, null, true);

            ISharedPreferencesEditor Add(string key, object value, bool remove)
            {
                changes.Add((key, value, remove));
                return this;
            }

            public bool Commit()
            {
                lock (prefs.map)
                {
                    foreach (var (key, value, remove) in changes)
                    {
                        if (remove)
                        {
                            prefs.map.Remove(key);
                        }
                        else
                        {
                            prefs.map[key] = value;
                        }
                    }
                    changes.Clear();
                    var root = new XElement("map", prefs.map.Select(p => p.Value is bool b
                        ? new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", b))
                        : new XElement("string", new XAttribute("name", p.Key), p.Value)));
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                    string temp = prefs.file + ".tmp";
                    new XDocument(root).Save(temp);
                    System.IO.File.Move(temp, prefs.file, true);
                    // Commit always returns true here, and a failed write surfaces as an exception
                    // from Save or Move, whereas Android's commit returns false when the write
                    // fails.
                    return true;
                }
            }
        }
    }
}
