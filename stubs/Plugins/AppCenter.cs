// Stands in for Microsoft.AppCenter (+ Analytics, Crashes): once started with Analytics, each tracked event is
// written to the console's error stream as a log line; before that, events are dropped as the real SDK does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly HashSet<Type> started = new HashSet<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (started)
            {
                started.UnionWith(services);
            }
            Log("started " + string.Join(", ", services.Select(s => s.Name)));
        }

        internal static bool IsStarted(Type service)
        {
            lock (started)
            {
                return started.Contains(service);
            }
        }

        internal static void Log(string line) => Console.Error.WriteLine("[AppCenter] " + line);
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (AppCenter.IsStarted(typeof(Analytics)))
            {
                AppCenter.Log("event " + name + (properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}"));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Crash reporting; started by name only.
    /// </summary>
    public class Crashes
    {
    }
}
