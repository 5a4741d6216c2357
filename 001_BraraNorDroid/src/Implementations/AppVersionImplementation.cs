/*
 * Implements IAppVersion with a lookup that returns an empty string on every call, whatever
 * version is installed.
 */
using Android.Content;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;

namespace BraraNor.Droid.Implementations
{
    public class AppVersionImplementation : IAppVersion
    {
    	public AppVersionImplementation()
    	{
    	}

    	#region IAppVersion implementation

    	public string GetAppVersion()
    	{
    		return "";
    	}

    	#endregion

    } // AppVersionImplementation
} //BraraNor.Droid.Implementations
