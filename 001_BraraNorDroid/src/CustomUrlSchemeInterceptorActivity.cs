/*
 * Receives the OAuth redirect that the browser sends to the app's custom URL scheme with host
 * oauth2redirect. It passes the redirect to the single sign-on authenticator and then returns to
 * MainActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using BraraNor.Services;
using Xamarin.Auth;
using Xamarin.Forms;

namespace BraraNor.Droid
{
    [Activity(Label = "CustomUrlSchemeInterceptorActivity", NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(
       new[] { Intent.ActionView },
       Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
       DataSchemes = new[] { "com.ralrinex.garnotec" },
        DataPath = "/",
        DataHost = "oauth2redirect")]
    public class CustomUrlSchemeInterceptorActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            //If we want to add more schemes to our application, we need to add another IntentFilter 
            //that has our desired DataScheme.
            Uri url = new Uri(Intent.Data.ToString());
               
            // OnPageLoading lets the Xamarin.Auth authenticator read the redirect URL and complete
            // the sign-in.
            SsoService.Instance.Authenticator.OnPageLoading(url);
            // Finish and NoHistory keep this pass-through screen out of the back stack before
            // MainActivity is brought up again.
            Finish();
            var intent = new Intent(global::Android.App.Application.Context, typeof(MainActivity));
            StartActivity(intent);

        }



    }
}
