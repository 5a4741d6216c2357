using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Plugin.CurrentActivity;
using BraraNor.ExtensionMethods;

namespace BraraNor.Droid
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack.
    /// </summary>
    [Activity(Label = "QrCodeUrlSchemeInterceptorActivity", NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(
       new[] { Intent.ActionView },
       Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
       DataSchemes = new[] { "com.ralrinex.garnotec" },
        DataHost = "qrLaunch",
        DataPath = "/inspection")]
    public class QrCodeUrlSchemeInterceptorActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            //If we want to add more schemes to our application, we need to add another IntentFilter 
            //that has our desired DataScheme.
            Uri url = new Uri(Intent.Data.ToString());
            Finish();

            Intent intent = null;

            var queryParams = url.ToString().ToQueryParams();
            // An intent is built and started only when the link carries groupId.
            if (queryParams.ContainsKey("groupId"))
            {
                // A value that does not parse leaves issueGroup at 0, so "groupId=abc" opens
                // MainActivity with groupId 0.
                int.TryParse(queryParams["groupId"], out var issueGroup);
                // Passed as an int extra, not as the original string.
                intent = new Intent(global::Android.App.Application.Context, typeof(MainActivity)).PutExtra("groupId", issueGroup);
                StartActivity(intent);
            }

        }



    }
}
