// Stands in for the Forms class, ExportRendererAttribute and ViewInitializedEventArgs of Xamarin.Forms.Platform.Android
// (they sit in the Xamarin.Forms namespace), and its small Android extension classes.
using System;
using System.Linq;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    /// <summary>
    /// Installs the Android platform under Forms.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// The activity Forms was started in.
        /// </summary>
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Raised when a renderer has made the native view of an element.
        /// </summary>
        public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;

        /// <summary>
        /// Makes Forms run on this device: its main thread, screen and services, the app's renderers and its
        /// [assembly: Dependency] implementations.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            // Forms may have looked for dependencies before the app's assembly was loaded.
            RegisterDependencies();
            if (IsInitialized)
            {
                return;
            }
            MainThread.Start();
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        /// <summary>
        /// Registers the [assembly: Dependency] implementations of the loaded assemblies, as a new process's first
        /// lookup would find them.
        /// </summary>
        public static void RegisterDependencies()
        {
            var register = typeof(DependencyService).GetMethods().First(m => m.Name == "Register" && m.GetGenericArguments().Length == 1);
            foreach (var attribute in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributesData())
                .Where(a => a.AttributeType == typeof(DependencyAttribute)))
            {
                register.MakeGenericMethod((Type)attribute.ConstructorArguments[0].Value).Invoke(null, null);
            }
        }

        internal static void SendViewInitialized(VisualElement view, AView nativeView) =>
            ViewInitialized?.Invoke(view, new ViewInitializedEventArgs { View = view, NativeView = nativeView });
    }

    public class ViewInitializedEventArgs : EventArgs
    {
        public AView NativeView { get; internal set; }

        public VisualElement View { get; internal set; }
    }

    /// <summary>
    /// [assembly: ExportRenderer(typeof(element), typeof(renderer))]: the renderer made for such elements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public static class ContextExtensions
    {
        /// <summary>
        /// Pixels to device-independent units.
        /// </summary>
        public static double FromPixels(this global::Android.Content.Context self, double pixels) =>
            pixels / self.Resources.DisplayMetrics.Density;
    }

    public static class ViewExtensions
    {
        public static void SetBackground(this AView view, global::Android.Graphics.Drawables.Drawable drawable) => view.Background = drawable;
    }

    public static class ResourceManager
    {
        /// <summary>
        /// A drawable of the app's resources by its name.
        /// </summary>
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(this global::Android.Content.Res.Resources resource, string name) =>
            resource.GetDrawable(resource.GetIdentifier(name, "drawable", null));
    }
}
