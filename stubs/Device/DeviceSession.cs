// Stands in for the Android phone the app runs on: it installs and starts the app as Android does (the
// [Application] class, then the MainLauncher activity), runs its main thread, and plays the user's touches and the
// sensors through typed commands. After each command it lets the app settle and shows the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using Finger = Android.Views.MotionEventActions;

namespace AndroidDevice
{
    /// <summary>
    /// A command the device cannot carry out (nothing on screen by that name, a dialog in the way, ...).
    /// </summary>
    public class DeviceCommandException : Exception
    {
        public DeviceCommandException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// One run of the app on the device, from Start to Dispose (quit). One at a time per process.
    /// </summary>
    public sealed class DeviceSession : IDisposable
    {
        /// <summary>
        /// The preference file and key the app's settings store keeps the zone server address under.
        /// </summary>
        const string PreferencesName = "BraraNorXam";
        const string ServerKey = "EndpointUrlRoot";

        IList<MenuItem> contextMenu;
        (IDictionary<object, object> Timers, int Workers) before;

        readonly bool freshData;
        Assembly app;

        DeviceSession(string dataDir, bool freshData)
        {
            DataDir = dataDir;
            this.freshData = freshData;
        }

        /// <summary>
        /// The app's private folder (HOME of the app).
        /// </summary>
        public string DataDir { get; }

        /// <summary>
        /// How long one command may take to settle before the screen is shown anyway.
        /// </summary>
        public TimeSpan SettleCap { get; set; } = TimeSpan.FromSeconds(20);

        public bool Closed { get; private set; }

        /// <summary>
        /// Starts the app: sets its private folder (a fresh one when null), writes the zone server address into its
        /// settings (when given), and launches it (BraraNor.Droid unless another app assembly is given).
        /// </summary>
        public static DeviceSession Start(string serverUrl, string dataDir = null, Assembly app = null, string packageDirectory = null)
        {
            bool fresh = dataDir == null;
            dataDir ??= Path.Combine(Path.GetTempPath(), "braranor-device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("HOME", dataDir);
            // Personal is HOME/Documents here; LocalApplicationData is pointed at the same folder, as on a phone.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(dataDir, "Documents")).FullName);
            if (!string.IsNullOrEmpty(serverUrl))
            {
                using (var preferences = new Android.Content.ContextWrapper().GetSharedPreferences(PreferencesName, Android.Content.FileCreationMode.Private))
                using (var editor = preferences.Edit())
                {
                    editor.PutString(ServerKey, serverUrl);
                    editor.Commit();
                }
            }
            app ??= Assembly.Load("BraraNor.Droid");
            packageDirectory ??= PackageOf(app);
            var session = new DeviceSession(dataDir, fresh) { app = app };
            MainThread.Start();
            session.before = MainThread.Activity;
            MainThread.Invoke(() => ActivityThread.Launch(app, packageDirectory));
            session.Settle();
            return session;
        }

        /// <summary>
        /// The screen as it is now.
        /// </summary>
        public string Screen() => Show(new StringBuilder());

        /// <summary>
        /// Carries out one command line and returns the screen after the app has settled. Throws
        /// DeviceCommandException when the command cannot be carried out.
        /// </summary>
        public string Run(string line)
        {
            var words = Words(line);
            if (words.Count == 0 || words[0].StartsWith("#"))
            {
                return Screen();
            }
            string verb = words[0].ToLowerInvariant();
            var args = words.Skip(1).ToList();
            // The rest of the line as typed (a URL, a QR text, a push message), and without quotes for names.
            string trimmed = line.Trim();
            int space = trimmed.IndexOfAny(new[] { ' ', '\t' });
            string raw = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
            string rest = raw.Length > 1 && raw.StartsWith("\"") && raw.EndsWith("\"") ? raw.Substring(1, raw.Length - 2) : raw;
            if (Closed && verb != "quit")
            {
                throw new DeviceCommandException("the device is off");
            }
            var menu = contextMenu;
            contextMenu = null;
            before = MainThread.Activity;
            string said = "";
            switch (verb)
            {
                case "tap":
                    Touch(rest, menu, longPress: false);
                    break;
                case "longpress":
                    Touch(rest, menu, longPress: true);
                    break;
                case "enter":
                    Need(args, 2, "enter <id|placeholder> <text>");
                    Enter(args[0], string.Join(" ", args.Skip(1)));
                    break;
                case "pick":
                    Need(args, 2, "pick <picker> <item>");
                    Pick(args[0], string.Join(" ", args.Skip(1)));
                    break;
                case "back":
                    // The camera and the QR scanner are screens of their own: back leaves them.
                    if (ZXing.Mobile.MobileBarcodeScanner.IsScanning)
                    {
                        ZXing.Mobile.MobileBarcodeScanner.CancelScan();
                    }
                    else if (Plugin.Media.CrossMedia.IsOpen)
                    {
                        Plugin.Media.CrossMedia.Cancel();
                    }
                    else
                    {
                        MainThread.Invoke(() => MainThread.Run(() =>
                        {
                            if (!Platform.CloseDrawer())
                            {
                                ActivityThread.BackPressed();
                            }
                        }));
                    }
                    break;
                case "answer":
                    Need(args, 1, "answer <button>");
                    if (!MainThread.Invoke(() =>
                    {
                        bool answered = false;
                        MainThread.Run(() => answered = Platform.Answer(rest));
                        return answered;
                    }))
                    {
                        throw new DeviceCommandException("no open dialog has a button " + rest);
                    }
                    break;
                case "menu":
                    MainThread.Invoke(ToggleMenu);
                    break;
                case "scan":
                    Need(args, 1, "scan <text>");
                    ZXing.Mobile.MobileBarcodeScanner.CameraSees(raw);
                    break;
                case "photo":
                    Need(args, 1, "photo <file>");
                    if (!File.Exists(rest))
                    {
                        throw new DeviceCommandException("no such file: " + rest);
                    }
                    Plugin.Media.CrossMedia.DevicePhoto(Path.GetFullPath(rest));
                    break;
                case "stroke":
                    Need(args, 4, "stroke <x1> <y1> <x2> <y2>");
                    Stroke(args.Take(4).Select(Pixels).ToArray());
                    break;
                case "push":
                    Need(args, 1, "push <json or key=value ...>");
                    ActivityThread.DeliverPush(Push.From(raw), Push.Parse(raw));
                    break;
                case "open":
                    Need(args, 1, "open <url>");
                    MainThread.Invoke(() => MainThread.Run(() => ActivityThread.OpenUrl(raw)));
                    break;
                case "rotate":
                    // The user turns the phone; the screen follows unless the app holds its orientation.
                    said = (MainThread.Invoke(() => ActivityThread.Rotate()) ? "the screen turned: " : "the app holds the screen: ")
                        + ActivityThread.Orientation.ToString().ToLowerInvariant() + Environment.NewLine;
                    break;
                case "wait":
                    Need(args, 1, "wait <seconds>");
                    if (!double.TryParse(args[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds))
                    {
                        throw new DeviceCommandException("wait takes seconds: " + args[0]);
                    }
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    break;
                case "backdoor":
                    Need(args, 1, "backdoor <method> [text]");
                    Backdoor(args[0], raw.Substring(args[0].Length).Trim());
                    break;
                case "quit":
                    Dispose();
                    return "(the device is off)" + Environment.NewLine;
                default:
                    throw new DeviceCommandException("unknown command " + verb + " (tap, longpress, enter, pick, back, answer, menu, scan, photo, stroke, push, open, rotate, wait, backdoor, quit)");
            }
            Settle();
            return said + Screen();
        }

        /// <summary>
        /// Calls the method the activity on top exports to Java ([Export]) under the name, as UI test tools do, with
        /// the text (if any) as its one argument (a Java string when it takes one).
        /// </summary>
        void Backdoor(string name, string text)
        {
            var activity = ActivityThread.Foreground ?? throw new DeviceCommandException("no activity is running");
            var method = activity.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == name)
                ?? throw new DeviceCommandException(activity.GetType().Name + " exports no method " + name);
            var parameters = method.GetParameters();
            var values = parameters.Length == 0 ? new object[0]
                : new object[] { parameters[0].ParameterType == typeof(string) ? text : new Java.Lang.String(text) };
            MainThread.Invoke(() => MainThread.Run(() => method.Invoke(activity, BindingFlags.DoNotWrapExceptions, null, values, null)));
        }

        /// <summary>
        /// Closes the app and switches the device off; a fresh private folder made by Start goes with it.
        /// </summary>
        public void Dispose()
        {
            if (Closed)
            {
                return;
            }
            Closed = true;
            MainThread.Invoke(() =>
            {
                PopupNavigation.Instance.PopAllAsync(false);
                ActivityThread.Stop();
                Xamarin.Forms.Application.Current = null;
            });
            MainThread.Stop();
            EndProcess(app);
            if (freshData)
            {
                try
                {
                    Directory.Delete(DataDir, true);
                }
                catch (IOException)
                {
                    // A file still held open stays; the folder is in the temp folder.
                }
            }
        }

        /// <summary>
        /// What a process's end does to the app's memory that the next start would see in this one: the handlers
        /// hooked to its static events and to the events of its static singletons are dropped.
        /// </summary>
        static void EndProcess(Assembly app)
        {
            string family = app.GetName().Name.Split('.')[0];
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == app || a.GetName().Name == family)
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters);
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var field in types.SelectMany(t => t.GetFields(all | BindingFlags.Static)).Where(f => !f.IsLiteral))
            {
                try
                {
                    var value = field.GetValue(null);
                    if (value is Delegate && field.DeclaringType.GetEvent(field.Name, all | BindingFlags.Static) != null)
                    {
                        field.SetValue(null, null);
                    }
                    else if (value != null && types.Contains(value.GetType()))
                    {
                        foreach (var handler in value.GetType().GetFields(all | BindingFlags.Instance).Where(f => value.GetType().GetEvent(f.Name, all | BindingFlags.Instance) != null))
                        {
                            handler.SetValue(value, null);
                        }
                    }
                }
                catch (Exception)
                {
                    // A type that cannot start outside a running app holds nothing to drop.
                }
            }
        }

        /// <summary>
        /// Where the app is installed: its folder beside the device (the build copies the app's Resources/ and
        /// Properties/ there), else, run from the source tree, the app project's own folder.
        /// </summary>
        static string PackageOf(Assembly app)
        {
            string installed = Path.Combine(AppContext.BaseDirectory, app.GetName().Name);
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); !Directory.Exists(installed) && dir != null; dir = dir.Parent)
            {
                string project = Path.Combine(dir.FullName, "001_BraraNorDroid");
                if (Directory.Exists(project))
                {
                    return project;
                }
            }
            return installed;
        }

        void Settle() => MainThread.Settle(SettleCap, before);

        static void Need(List<string> args, int count, string usage)
        {
            if (args.Count < count)
            {
                throw new DeviceCommandException("usage: " + usage);
            }
        }

        string Show(StringBuilder text)
        {
            text.Append(MainThread.Invoke(() => AndroidDevice.Screen.Capture(contextMenu)));
            if (ZXing.Mobile.MobileBarcodeScanner.IsScanning)
            {
                text.AppendLine("camera: the QR scanner is open (scan <text>, or back)");
            }
            if (Plugin.Media.CrossMedia.IsOpen)
            {
                text.AppendLine("camera: waiting for a picture (photo <file>, or back)");
            }
            foreach (var toast in ActivityThread.TakeToasts())
            {
                text.AppendLine("toast: " + toast);
            }
            foreach (var intent in ActivityThread.TakeExternalIntents())
            {
                text.AppendLine("to another app: " + intent.Action + " " + intent.Data);
            }
            foreach (var notification in ActivityThread.Notifications)
            {
                text.AppendLine("notification " + notification.Key + ": " + notification.Value);
            }
            foreach (var error in MainThread.TakeErrors())
            {
                text.AppendLine("! the app crashed: " + error.GetType().Name + ": " + error.Message);
            }
            if (ActivityThread.Foreground == null)
            {
                text.AppendLine("(no activity of the app is open)");
            }
            return text.ToString();
        }

        /// <summary>
        /// The target a name points at: an exact AutomationId, else exact text, else text that starts with or holds
        /// it; the most specific (buttons before rows) first.
        /// </summary>
        static T Find<T>(IEnumerable<T> items, string name, Func<T, string> id, Func<T, IEnumerable<string>> texts, Func<T, int> priority)
        {
            var all = items.ToList();
            string n = name.Trim();
            Func<string, bool>[] tests =
            {
                s => s == n,
                s => string.Equals(s, n, StringComparison.OrdinalIgnoreCase),
                s => s.StartsWith(n, StringComparison.OrdinalIgnoreCase),
                s => s.Contains(n, StringComparison.OrdinalIgnoreCase),
            };
            var byId = all.Where(t => id(t) == n).ToList();
            if (byId.Count > 0)
            {
                return byId.OrderByDescending(priority).First();
            }
            foreach (var test in tests)
            {
                var found = all.Where(t => texts(t).Any(s => !string.IsNullOrEmpty(s) && test(s.Trim()))).OrderByDescending(priority).ToList();
                if (found.Count > 0)
                {
                    return found.First();
                }
            }
            return default;
        }

        void Touch(string name, IList<MenuItem> menu, bool longPress)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new DeviceCommandException("usage: " + (longPress ? "longpress" : "tap") + " <AutomationId|text>");
            }
            MainThread.Invoke(() =>
            {
                var screen = AndroidDevice.Screen.Capture(menu);
                if (screen.DialogOpen)
                {
                    throw new DeviceCommandException("a dialog is open: answer it first");
                }
                var targets = screen.Targets.Concat(screen.Inputs);
                // "name @ text": the one of that name in the list row (or group header) showing the text.
                int at = name.IndexOf(" @ ", StringComparison.Ordinal);
                if (at > 0)
                {
                    string rowText = name.Substring(at + 3).Trim();
                    targets = targets.Where(t => t.Row != null && t.Row.Any(p => p != null && p.Contains(rowText, StringComparison.OrdinalIgnoreCase)));
                    name = name.Substring(0, at);
                }
                var target = Find(targets, name, t => t.Id, t => t.Names, t => t.Priority);
                if (target == null)
                {
                    var notification = ActivityThread.Notifications.FirstOrDefault(p => p.Value.ToString().Contains(name, StringComparison.OrdinalIgnoreCase));
                    if (notification.Value != null && !longPress)
                    {
                        ActivityThread.TapNotification(notification.Key);
                        return;
                    }
                    throw new DeviceCommandException("nothing on screen to " + (longPress ? "long-press" : "tap") + " named " + name);
                }
                if (!target.Enabled)
                {
                    throw new DeviceCommandException(name + " is disabled");
                }
                if (longPress)
                {
                    if (target.ContextActions != null)
                    {
                        contextMenu = target.ContextActions;
                    }
                    else
                    {
                        bool handled = false;
                        MainThread.Run(() => handled = target.LongPress?.Invoke() ?? false);
                        if (!handled)
                        {
                            throw new DeviceCommandException(name + " does nothing on a long press");
                        }
                    }
                }
                else if (target.Tap != null)
                {
                    MainThread.Run(target.Tap);
                }
                else
                {
                    MainThread.Run(() => Toggle(target.Element));
                }
            });
        }

        static float Pixels(string word) => float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float pixels)
            ? pixels : throw new DeviceCommandException("stroke takes pixels: " + word);

        /// <summary>
        /// A finger drawn straight from (x1, y1) to (x2, y2), in 8-pixel moves, on the first view of the page on top
        /// that takes the touch going down (coordinates in that view's pixels).
        /// </summary>
        static void Stroke(float[] p)
        {
            MainThread.Invoke(() =>
            {
                var app = Platform.Application ?? throw new DeviceCommandException("no app on screen");
                var top = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
                AView view = null;
                MainThread.Run(() => view = Views(top).FirstOrDefault(v => Touch(v, Finger.Down, p[0], p[1])));
                if (view == null)
                {
                    throw new DeviceCommandException("nothing on screen takes a touch at " + p[0] + " " + p[1]);
                }
                int steps = (int)Math.Max(1, Math.Max(Math.Abs(p[2] - p[0]), Math.Abs(p[3] - p[1])) / 8);
                // The display draws the view in a frame after the finger lands and after it lifts (a quick stroke's
                // moves come between), as a phone redraws a view that invalidated itself.
                var frame = new Android.Graphics.Canvas(Android.Graphics.Bitmap.CreateBitmap(view.Width, view.Height, Android.Graphics.Bitmap.Config.Argb8888));
                MainThread.Run(() =>
                {
                    view.Draw(frame);
                    for (int i = 1; i <= steps; i++)
                    {
                        Touch(view, Finger.Move, p[0] + (p[2] - p[0]) * i / steps, p[1] + (p[3] - p[1]) * i / steps);
                    }
                    Touch(view, Finger.Up, p[2], p[3]);
                    view.Draw(frame);
                });
            });
        }

        static bool Touch(AView view, Finger action, float x, float y) => view.OnTouchEvent(Android.Views.MotionEvent.Obtain(action, x, y));

        static IEnumerable<AView> Views(VisualElement element) => !element.IsVisible ? Enumerable.Empty<AView>()
            : new[] { Platform.GetRenderer(element).View }.Concat(((IElementController)element).LogicalChildren.OfType<VisualElement>().SelectMany(Views));

        /// <summary>
        /// A tap on a switch or check box turns it; on a text field it only focuses it.
        /// </summary>
        static void Toggle(Element element)
        {
            switch (element)
            {
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case SwitchCell cell:
                    cell.On = !cell.On;
                    break;
                case Xamarin.Forms.CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    break;
                case XLabs.Forms.Controls.CheckBox labsCheck:
                    labsCheck.Checked = !labsCheck.Checked;
                    break;
                case VisualElement visual:
                    visual.Focus();
                    break;
            }
        }

        Target Input(Screen screen, string name)
        {
            if (screen.DialogOpen)
            {
                throw new DeviceCommandException("a dialog is open: answer it first");
            }
            var target = Find(screen.Inputs, name, t => t.Id, t => t.Names, t => 0)
                ?? throw new DeviceCommandException("no field on screen named " + name);
            if (!target.Enabled)
            {
                throw new DeviceCommandException(name + " is disabled");
            }
            return target;
        }

        void Enter(string name, string value)
        {
            MainThread.Invoke(() =>
            {
                var target = Input(AndroidDevice.Screen.Capture(null), name);
                Action type;
                switch (target.Element)
                {
                    case SearchBar search:
                        type = () =>
                        {
                            search.Text = value;
                            ((ISearchBarController)search).OnSearchButtonPressed();
                        };
                        break;
                    case InputView input:
                        type = () => input.Text = value;
                        break;
                    case EntryCell cell:
                        type = () => cell.Text = value;
                        break;
                    default:
                        throw new DeviceCommandException(name + " takes no text; use pick");
                }
                MainThread.Run(type);
            });
        }

        void Pick(string name, string value)
        {
            MainThread.Invoke(() =>
            {
                var target = Input(AndroidDevice.Screen.Capture(null), name);
                Action choose;
                switch (target.Element)
                {
                    case Picker picker:
                        string item = Find(picker.Items, value, s => null, s => new[] { s }, s => 0)
                            ?? throw new DeviceCommandException(name + " has no item " + value + " (items: " + string.Join(", ", picker.Items) + ")");
                        choose = () => picker.SelectedIndex = picker.Items.IndexOf(item);
                        break;
                    case DatePicker date:
                        var day = DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d)
                            ? d.Date : throw new DeviceCommandException("not a date: " + value);
                        choose = () => date.Date = day;
                        break;
                    case TimePicker time:
                        var at = TimeSpan.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, out var t)
                            ? t : throw new DeviceCommandException("not a time: " + value);
                        choose = () => time.Time = at;
                        break;
                    case Switch toggle:
                        bool on = OnOff(value);
                        choose = () => toggle.IsToggled = on;
                        break;
                    case SwitchCell cell:
                        bool cellOn = OnOff(value);
                        choose = () => cell.On = cellOn;
                        break;
                    case Xamarin.Forms.CheckBox check:
                        bool isChecked = OnOff(value);
                        choose = () => check.IsChecked = isChecked;
                        break;
                    case XLabs.Forms.Controls.CheckBox labsCheck:
                        bool labsChecked = OnOff(value);
                        choose = () => labsCheck.Checked = labsChecked;
                        break;
                    default:
                        throw new DeviceCommandException(name + " is not a picker, switch or check box; use enter");
                }
                MainThread.Run(choose);
            });
        }

        static bool OnOff(string value)
        {
            switch (value.Trim().ToLowerInvariant())
            {
                case "on": case "true": case "yes": case "1": case "x": return true;
                case "off": case "false": case "no": case "0": return false;
                default: throw new DeviceCommandException("say on or off: " + value);
            }
        }

        /// <summary>
        /// The menu button: opens or closes the master (flyout) of the page on screen.
        /// </summary>
        static void ToggleMenu()
        {
            var app = Platform.Application ?? throw new DeviceCommandException("no app on screen");
            var root = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            switch (root)
            {
                case FlyoutPage flyout:
                    MainThread.Run(() => flyout.IsPresented = !flyout.IsPresented);
                    break;
                default:
                    throw new DeviceCommandException("the page on screen has no menu");
            }
        }

        /// <summary>
        /// Splits a command line into words; "quoted words" stay together.
        /// </summary>
        static List<string> Words(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                    }
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
