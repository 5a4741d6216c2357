using BraraNor.Services;

namespace BraraNor
{
    public partial class App
    {
        /// <summary>
        /// Registers the program's own classes for every interface the code asks ServiceLocator for.
        /// </summary>
        public static void RegisterServices()
        {
            var locator = ServiceLocator.Current;

            // Data providers

            // Services
        }
    }
}
