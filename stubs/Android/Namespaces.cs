// Stands in for the parts of Mono.Android and its AndroidX / support-library bindings that BraraNor.Droid only
// imports: each namespace holds one type of the real binding, with no members, so that its `using` resolves;
// plus Android.Telephony and Android.Provider, which the code reads.
namespace Android.OS.Storage { public class StorageManager : Java.Lang.Object { } }
namespace Android.Support.V7.App { public class ActionBarDrawerToggle : Java.Lang.Object { } }
namespace Android.Support.Design.Widget { public class Snackbar : Java.Lang.Object { } }
namespace AndroidX.Core.App { public class ActivityCompat : Java.Lang.Object { } }
namespace AndroidX.Core.Content { public class ContextCompat : Java.Lang.Object { } }
namespace AndroidX.Core.View { public class ViewCompat : Java.Lang.Object { } }
namespace AndroidX.DrawerLayout.Widget { public class DrawerLayout : Java.Lang.Object { } }
namespace Android.Graphics.Drawables.Shapes { public class OvalShape : Java.Lang.Object { } }
namespace Android.Text.Method { public class LinkMovementMethod : Java.Lang.Object { } }
namespace Java.Util.Jar { public class JarFile : Java.Lang.Object { } }
namespace Java.Nio { public class ByteBuffer : Java.Lang.Object { } }

namespace Android.Telephony
{
    public enum PhoneType
    {
        None = 0,
        Gsm = 1,
    }

    /// <summary>
    /// The device has a GSM phone radio; calls go to its phone app (ActivityThread.TakeExternalIntents).
    /// </summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public static TelephonyManager FromContext(Android.Content.Context context) => new TelephonyManager();
        public virtual PhoneType PhoneType => PhoneType.Gsm;
    }
}

namespace Android.Provider
{
    public class MediaStore : Java.Lang.Object
    {
        public class Images : Java.Lang.Object
        {
            public class Media : Java.Lang.Object
            {
                /// <summary>
                /// The gallery's table in the device's ContentResolver.
                /// </summary>
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}
