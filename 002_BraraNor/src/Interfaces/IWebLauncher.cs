/*
 * Declares one method that opens the given URL.
 */
namespace BraraNor.Interfaces
{    
    public interface IWebLauncher
    {
        void LaunchWithUrl(string url);
    }
}
