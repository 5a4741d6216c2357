// Stands in for the Android half of Rg.Plugins.Popup (Rg.Plugins.Popup.Popup): its start-up call and the back key
// handed to the top popup first.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context context, global::Android.OS.Bundle bundle)
        {
            IsInitialized = true;
        }

        /// <summary>
        /// With a popup shown, the back key goes to it; unless it handles the key, it closes. True then; otherwise the
        /// handler runs (the activity's own back handling) and false is returned.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top != null)
            {
                if (!top.SendBackButtonPressed())
                {
                    Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.RemovePageAsync(top));
                }
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
