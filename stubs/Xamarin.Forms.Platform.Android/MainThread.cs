// Stands in for the Android main (UI) thread and its Looper: one thread runs all UI work in order; work posted
// from other threads, awaited continuations (through its SynchronizationContext) and timers queue to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The device's main thread. Device hooks: Start, Stop, Post, Invoke, Run, Activity, Settle and TakeErrors.
    /// </summary>
    public static class MainThread
    {
        static BlockingCollection<Action> queue;
        static Thread thread;
        static volatile bool busy;
        static int httpInFlight;
        static readonly ConcurrentQueue<Exception> errors = new ConcurrentQueue<Exception>();
        static IDisposable httpListenerSubscription;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Runs when the queue has drained (the platform shows pages that were navigated to).
        /// </summary>
        public static event Action Idle;

        public static bool IsCurrent => thread != null && Thread.CurrentThread == thread;

        /// <summary>
        /// Starts the main thread, if it is not running.
        /// </summary>
        public static void Start()
        {
            if (thread != null)
            {
                return;
            }
            WatchHttp();
            queue = new BlockingCollection<Action>();
            var started = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new Context());
                started.Set();
                Loop();
            })
            { Name = "main", IsBackground = true };
            thread.Start();
            started.Wait();
        }

        /// <summary>
        /// Stops the main thread after the work queued before.
        /// </summary>
        public static void Stop()
        {
            if (thread == null)
            {
                return;
            }
            queue.CompleteAdding();
            if (!IsCurrent)
            {
                thread.Join(5000);
            }
            thread = null;
        }

        /// <summary>
        /// Queues work to run on the main thread.
        /// </summary>
        public static void Post(Action action)
        {
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The app has been closed: work posted after that is dropped, as Android drops it.
            }
        }

        /// <summary>
        /// Runs the function on the main thread and returns its result (its exception is thrown here).
        /// </summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        public static void Invoke(Action action) => Invoke(() =>
        {
            action();
            return true;
        });

        /// <summary>
        /// Runs the action after the delay on the main thread.
        /// </summary>
        public static void PostDelayed(TimeSpan delay, Action action)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Post(action);
            });
            timer.Change(delay < TimeSpan.Zero ? TimeSpan.Zero : delay, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Exceptions that escaped work on the main thread since the last call (on a phone, the app would crash).
        /// </summary>
        public static IReadOnlyList<Exception> TakeErrors()
        {
            var taken = new List<Exception>();
            while (errors.TryDequeue(out var e))
            {
                taken.Add(e);
            }
            return taken;
        }

        /// <summary>
        /// Waits until the app is idle: the main queue empty, no HTTP request in flight, no thread-pool work queued
        /// and no more pool threads busy than before the command (the caller's own, a test runner's), all for a short
        /// while; or until the cap. Returns whether it became idle.
        /// </summary>
        public static bool Settle(TimeSpan cap, (IDictionary<object, object> Timers, int Workers) before)
        {
            var watch = Stopwatch.StartNew();
            int quiet = 0;
            while (watch.Elapsed < cap)
            {
                Thread.Sleep(20);
                bool idle = queue.Count == 0 && !busy && Volatile.Read(ref httpInFlight) == 0
                    && ThreadPool.PendingWorkItemCount == 0 && BusyWorkers() <= before.Workers;
                quiet = idle ? quiet + 1 : 0;
                // Short delays and timers the command started are waited for, up to a second of quiet; timers that
                // stay (periodic ones, connection pools) end the wait then.
                if (quiet >= 6 && (Started(before.Timers) == 0 || quiet >= 50))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The timers and busy pool threads now, before a command, to pass to Settle after it.
        /// </summary>
        public static (IDictionary<object, object> Timers, int Workers) Activity => (Timers(), BusyWorkers());

        /// <summary>
        /// The timers (Task.Delay's too) started since the timers before, less those that took the place of one of the
        /// same kind that ended (a polling loop's next wait). A count of all timers would let one that ends (an earlier
        /// command's, a connection pool's) hide one that the command started.
        /// </summary>
        static int Started(IDictionary<object, object> before)
        {
            var now = Timers();
            var ended = before.Where(t => !now.ContainsKey(t.Key)).Select(t => t.Value).ToList();
            return now.Count(t => !before.ContainsKey(t.Key) && !ended.Remove(t.Value));
        }

        /// <summary>
        /// The runtime's active timers, by identity, with their kind (callback and delay).
        /// </summary>
        static IDictionary<object, object> Timers()
        {
            var timers = new Dictionary<object, object>();
            var type = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue");
            foreach (var queue in (Array)type.GetProperty("Instances", All).GetValue(null))
            {
                using (((Lock)type.GetProperty("SharedLock", All).GetValue(queue)).EnterScope())
                {
                    foreach (var list in new[] { "_shortTimers", "_longTimers" })
                    {
                        for (var timer = type.GetField(list, All).GetValue(queue); timer != null; timer = Field(timer, "_next"))
                        {
                            timers[timer] = (((Delegate)Field(timer, "_timerCallback")).Method, Field(timer, "_dueTime"));
                        }
                    }
                }
            }
            return timers;
        }

        static object Field(object timer, string name) => timer.GetType().GetField(name, All).GetValue(timer);

        static int BusyWorkers()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available;
        }

        static void Loop()
        {
            foreach (var action in queue.GetConsumingEnumerable())
            {
                busy = true;
                Run(action);
                if (queue.Count == 0)
                {
                    Run(() => Idle?.Invoke());
                }
                busy = false;
            }
        }

        /// <summary>
        /// Runs app code as the main thread does: an exception that escapes it is the app's crash (kept for
        /// TakeErrors) unless the app's UnhandledExceptionRaiser handler marks it handled.
        /// </summary>
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Unless the app's UnhandledExceptionRaiser handler marks it handled, the app would crash here.
                if (!global::Android.Runtime.AndroidEnvironment.RaiseUnhandled(e))
                {
                    errors.Enqueue(e);
                }
            }
        }

        /// <summary>
        /// Counts the HttpClient requests in flight, from the events System.Net.Http writes.
        /// </summary>
        static void WatchHttp()
        {
            httpListenerSubscription ??= DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.Request")
                        {
                            Interlocked.Increment(ref httpInFlight);
                        }
                        else if (e.Key == "System.Net.Http.Response")
                        {
                            Interlocked.Decrement(ref httpInFlight);
                        }
                    }), (name, a, b) => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                }
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => next(value);
        }

        sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
