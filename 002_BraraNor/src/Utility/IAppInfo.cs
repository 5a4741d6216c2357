/*
 * Declares four getters for device ID, app version, app URL and build number, each returned as a
 * string.
 */
namespace BraraNor.Utility
{
    public interface IAppInfo
    {
        string getDeviceId();

        string getAppVersion();

        string getAppUrl();

        string getBuildNumber();
    }
}
