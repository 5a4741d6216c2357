/*
 * Defines analytics logging for app startup, named events with string parameters, and screen
 * views.
 */
using BraraNor.Services.Abstraction;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraraNor.Interfaces
{
    public interface IAnalyticsProvider
    {
        Task Init();

        Task LogEvent(string eventName, Dictionary<string, string> eventParams);

        /// <summary>
        /// Takes an IServiceLocator from which the zone can be resolved. eventParams defaults to
        /// null.
        /// </summary>
        Task LogEventWithZone(string eventName, IServiceLocator serviceLocator, Dictionary<string, string> eventParams = null);

        Task LogView(string viewName);
    }
}
