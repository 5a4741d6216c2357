// Stands in for the Java side of Mono.Android (Java.Lang, Java.IO, Java.Util, Java.Interop, Android.Runtime):
// on this machine there is no Java VM, so a "Java object" is a plain .NET object and handles are always zero.
using System;
using System.IO;
using System.Threading;

namespace Android.Runtime
{
    /// <summary>
    /// A managed object that wraps a Java one. Here there is no Java VM, so Handle is always zero.
    /// </summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        /// <summary>
        /// Set by a handler that dealt with the exception; otherwise the app crashes.
        /// </summary>
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>
        /// Raised for an exception that escapes the app's code on the main thread.
        /// </summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>
        /// Device hook: hands an exception that escaped the app to UnhandledExceptionRaiser. Returns true when a
        /// handler marked it handled; otherwise the caller lets the app crash.
        /// </summary>
        public static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound Java type.
    /// </summary>
    public class Object : Android.Runtime.IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class String : Object
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }
}

namespace Java.IO
{
    public interface ISerializable : Android.Runtime.IJavaObject
    {
    }

    /// <summary>
    /// A path in the device's file system, which is this machine's.
    /// </summary>
    public class File : Java.Lang.Object, ISerializable
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// True only when the folder did not exist and was made.
        /// </summary>
        public bool Mkdir()
        {
            if (Directory.Exists(Path))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        /// <summary>
        /// Every process on this machine reads the file as the user does, so only existence decides.
        /// </summary>
        public bool SetReadable(bool readable, bool ownerOnly) => System.IO.File.Exists(Path);
        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public class Calendar : Java.Lang.Object
    {
        long? fixedMillis;

        /// <summary>
        /// A calendar set to now.
        /// </summary>
        public static Calendar Instance => new Calendar();

        public long TimeInMillis
        {
            get => fixedMillis ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            set => fixedMillis = value;
        }
    }
}

namespace Java.Util.Concurrent.Atomic
{
    public class AtomicInteger : Java.Lang.Object
    {
        int value;

        public AtomicInteger(int initialValue)
        {
            value = initialValue;
        }

        public int Get() => Volatile.Read(ref value);
        public int IncrementAndGet() => Interlocked.Increment(ref value);
        public int GetAndAdd(int delta) => Interlocked.Add(ref value, delta) - delta;
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Makes a method callable from Java under the given name; here it only records the name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
