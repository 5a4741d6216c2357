/*
 * Supplies IAppInfo through the Xamarin.Forms DependencyService. Version name and build number
 * come from the package manager's record of the app's own package, while the device id is a fixed
 * placeholder and the store link is a constant.
 */
using BraraNor.Utility;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.AppInfo))]
namespace BraraNor.Droid.Implementations
{
	public class AppInfo : IAppInfo
	{
		public AppInfo()
		{

		}
		#region IAppInfo implementation

		public string getDeviceId()
		{
			return "NOT IMPLEMENTED";
		}

		public string getAppVersion()
		{
			var context = Xamarin.Forms.Forms.Context;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);

			return packageInfo.VersionName;
		}

		public string getBuildNumber()
		{
			var context = Xamarin.Forms.Forms.Context;
			var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);

			// VersionCode is an integer and is returned as decimal text.
			return packageInfo.VersionCode.ToString();
		}

		public string getAppUrl()
		{
            return "http://play.google.com/store/apps/details?id=com.garnotec.ralrinex";
		}

		#endregion
	}
}
