/*
 * Places a phone call directly with an ACTION_CALL intent for the given number. Returns false when
 * there is no Forms context or no way to handle the call.
 */
using System.Linq;

using Android.Content;
using Android.Net;
using Android.Telephony;

using Xamarin.Forms;

using BraraNor.Interfaces;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.PhoneDialer))]
namespace BraraNor.Droid.Implementations
{
    public class PhoneDialer : IDialer
    {

        #region Constructors

        public PhoneDialer()
        {
        }
        #endregion

        #region Methods

        public async Task<bool> Dial(string number)
        {
            var context = Forms.Context;
            if (context == null)
                return false;

            // ACTION_CALL dials without showing the dialer first, which Android allows only with
            // the CALL_PHONE permission.
            var intent = new Intent(Intent.ActionCall);
            intent.SetData(Uri.Parse("tel:" + number));
            if (IsIntentAvailable(context, intent))
            {
                context.StartActivity(intent);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if any service or activity resolves the intent. If none does, it falls back
        /// to whether the device has telephony and reports true for any phone type other than None.
        /// </summary>
        public static bool IsIntentAvailable(Context context, Intent intent)
        {
            var packageManager = context.PackageManager;

            var list = packageManager.QueryIntentServices(intent, 0)
                .Union(packageManager.QueryIntentActivities(intent, 0));
            if (list.Any())
                return true;

            var telephonyManager = TelephonyManager.FromContext(context);
            return telephonyManager.PhoneType != PhoneType.None;
        }

		#endregion

	}
}
