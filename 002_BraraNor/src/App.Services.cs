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
            locator.Register<DataProvider.Abstraction.IActionItemProvider, DataProvider.ActionItemProvider>();
            locator.Register<DataProvider.Abstraction.IActionItemAssigneeProvider, DataProvider.ActionItemAssigneeProvider>();
            locator.Register<DataProvider.Abstraction.ICategoryGroupProvider, DataProvider.CategoryGroupProvider>();
            locator.Register<DataProvider.Abstraction.IOpenIssueListSettingsProvider, DataProvider.OpenIssueListSettingsProvider>();
            locator.Register<DataProvider.Abstraction.ICustomDataValueProvider, DataProvider.CustomDataValueProvider>();
            locator.Register<DataProvider.Abstraction.IIssueCommentProvider, DataProvider.IssueCommentProvider>();
            locator.Register<DataProvider.Abstraction.ILabelProvider, DataProvider.LabelProvider>();
            locator.Register<DataProvider.Abstraction.ISegmentProvider, DataProvider.SegmentProvider>();
            locator.Register<DataProvider.Abstraction.ICategoryProvider, DataProvider.CategoryProvider>();
            locator.Register<DataProvider.Abstraction.ICompanyProvider, DataProvider.CompanyProvider>();
            locator.Register<DataProvider.Abstraction.IContactProvider, DataProvider.ContactProvider>();
            locator.Register<DataProvider.Abstraction.ICorrectedDetailsProvider, DataProvider.CorrectedDetailsProvider>();
            locator.Register<DataProvider.Abstraction.IDataDictionaryValueProvider, DataProvider.DataDictionaryValueProvider>();
            locator.Register<DataProvider.Abstraction.IIncidentProvider, DataProvider.IncidentProvider>();
            locator.Register<DataProvider.Abstraction.IInspectionDashboardProviderV2, DataProvider.InspectionDashboardProviderV2>();
            locator.Register<DataProvider.Abstraction.IInspectionProvider, DataProvider.InspectionProvider>();
            locator.Register<DataProvider.Abstraction.IInspectionTypeProvider, DataProvider.InspectionTypeProvider>();
            locator.Register<DataProvider.Abstraction.IIssueProvider, DataProvider.IssueProvider>();
            locator.Register<DataProvider.Abstraction.IObservationProvider, DataProvider.ObservationProvider>();
            locator.Register<DataProvider.Abstraction.IPhotoProvider, DataProvider.PhotoProvider>();
            locator.Register<DataProvider.Abstraction.IProjectProvider, DataProvider.ProjectProvider>();
            locator.Register<DataProvider.Abstraction.IUnsafeDetailsProvider, DataProvider.UnsafeDetailsProvider>();

            // Services
            locator.Register<Services.Abstraction.ISettingsService, SettingsService>();
            locator.Register<Services.Abstraction.IMessageService, MessageService>();
            locator.Register<Services.Abstraction.IFeatureService, FeatureService>();
            locator.Register<Services.Abstraction.IThreadService, ThreadService>();
            locator.Register<Services.Abstraction.IUserPreferenceService, UserPreferenceService>();
            locator.Register<Services.Abstraction.ILabelService, LabelService>();
            locator.Register<Services.Abstraction.IStorageService, StorageService>();
            locator.Register<Services.Abstraction.IMediaService, MediaService>();
            locator.Register<Services.Abstraction.IQrScanService, QrScanService>();
            locator.Register<Interfaces.IAnalyticsProvider, AnalyticsService>();
        }
    }
}
