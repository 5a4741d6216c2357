/*
 * Declares one method that returns the running app's version as a string.
 */
namespace BraraNor.Interfaces
{ 
    public interface IAppVersion
    {
        string GetAppVersion();
    }
}
