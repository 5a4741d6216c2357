/*
 * Defines the download side of sync. Most methods are async, take a CancellationToken, and pull
 * one area of data into the app, such as dashboards, category groups, action items, settings,
 * checklists, incidents, contractors, projects, open issues and definitions. The exceptions are
 * the SSO config call and image fetching. Which order the calls run in is left to the caller.
 */
using System.Threading.Tasks;
using BraraNor.ServiceModel;

namespace BraraNor.Services.Abstraction
{
    public interface IDownloadService
    {
        Task DownloadInspectionDashboardInfoAsync(System.Threading.CancellationToken cancelToken);

        Task DownloadCategoryGroupsAsync(System.Threading.CancellationToken cancelToken);
        
        Task DownloadActionItemsAsync(System.Threading.CancellationToken cancelToken);
        
        Task DownloadHandheldSettingsAsync(System.Threading.CancellationToken cancelToken);

        /// <summary>
        /// Takes a zone URL and no cancellation token, and returns the parsed SsoConfigResponse
        /// instead of storing data.
        /// </summary>
        Task<SsoConfigResponse> DownloadSsoConfig(string zoneUrl);
        
        Task PullZoneSettingsAsync(System.Threading.CancellationToken cancelToken);
        
        Task ChecklistSync(System.Threading.CancellationToken cancelToken);
        
        Task IncidentDataAsync(System.Threading.CancellationToken cancelToken);
        
        Task PullContractorsAsync(System.Threading.CancellationToken cancelToken);
        
        Task PullMyProjectsAsync(System.Threading.CancellationToken cancelToken);
        
        /// <summary>
        /// Synchronous image fetch returning bytes; FetchImageFromWebAsync is the awaitable form
        /// with a token.
        /// </summary>
        byte[] FetchImageFromWeb(string url);
        
        Task<byte[]> FetchImageFromWebAsync(string url, System.Threading.CancellationToken ct);
        
        Task GetOpenIssuesAsync(System.Threading.CancellationToken cancelToken);

        Task DownloadJhaDefinitionAsync(System.Threading.CancellationToken cancelToken);
    }
}
