/*
 * Wires the app's interfaces to concrete classes in ServiceLocator.Current, so pages and view
 * models can ask for them by interface. RegisterServices maps the data providers and app services
 * first. It then calls RegisterWebServices(false) for the real web services and finishes with the
 * download, upload and single sign-on services. RegisterWebServices can also be called with true
 * to point every web service interface at its mock class instead. Everything here must be
 * registered before any of these interfaces is requested from the locator.
 */
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Abstraction.WebServices;
using BraraNor.Services.Mock;
using BraraNor.Services.WebServices;

namespace BraraNor
{
    public partial class App
    {
        /// <summary>
        /// Registers the program's own classes for every interface the code asks ServiceLocator for.
        /// </summary>
        public static void RegisterServices()
        {
            // Every Register call below goes to this one shared locator. PhotoProvider later asks
            // the same locator for IObservationProvider.
            var locator = ServiceLocator.Current;

            // Data providers
            locator.Register<DataProvider.Abstraction.IActionItemProvider, DataProvider.ActionItemProvider>();
            // Each data provider maps an interface in DataProvider.Abstraction to the class of the
            // same name without the leading I.
            locator.Register<DataProvider.Abstraction.IActionItemAssigneeProvider, DataProvider.ActionItemAssigneeProvider>();
            locator.Register<DataProvider.Abstraction.ICategoryGroupProvider, DataProvider.CategoryGroupProvider>();
            locator.Register<DataProvider.Abstraction.IOpenIssueListSettingsProvider, DataProvider.OpenIssueListSettingsProvider>();
            // CustomDataValueProvider opens its own database instance instead of deriving from
            // BaseProvider, unlike ActionItemAssigneeProvider, IssueProvider and PhotoProvider.
            locator.Register<DataProvider.Abstraction.ICustomDataValueProvider, DataProvider.CustomDataValueProvider>();
            locator.Register<DataProvider.Abstraction.IIssueCommentProvider, DataProvider.IssueCommentProvider>();
            locator.Register<DataProvider.Abstraction.ILabelProvider, DataProvider.LabelProvider>();
            locator.Register<DataProvider.Abstraction.ISegmentProvider, DataProvider.SegmentProvider>();
            locator.Register<DataProvider.Abstraction.ICustomDataFieldProvider, DataProvider.CustomDataFieldProvider>();
            locator.Register<DataProvider.Abstraction.ICategoryProvider, DataProvider.CategoryProvider>();
            locator.Register<DataProvider.Abstraction.ICompanyProvider, DataProvider.CompanyProvider>();
            locator.Register<DataProvider.Abstraction.IContactProvider, DataProvider.ContactProvider>();
            locator.Register<DataProvider.Abstraction.ICorrectedDetailsProvider, DataProvider.CorrectedDetailsProvider>();
            locator.Register<DataProvider.Abstraction.IDataDictionaryValueProvider, DataProvider.DataDictionaryValueProvider>();
            locator.Register<DataProvider.Abstraction.IIncidentProvider, DataProvider.IncidentProvider>();
            // The V2 suffix belongs to both the interface and the class, and no other dashboard
            // provider is registered here.
            locator.Register<DataProvider.Abstraction.IInspectionDashboardProviderV2, DataProvider.InspectionDashboardProviderV2>();
            locator.Register<DataProvider.Abstraction.IInspectionProvider, DataProvider.InspectionProvider>();
            locator.Register<DataProvider.Abstraction.IInspectionTypeProvider, DataProvider.InspectionTypeProvider>();
            locator.Register<DataProvider.Abstraction.IIssueProvider, DataProvider.IssueProvider>();
            locator.Register<DataProvider.Abstraction.IObservationProvider, DataProvider.ObservationProvider>();
            // PhotoProvider resolves IObservationProvider through the locator when it deletes by
            // inspection, so both registrations must stay in place.
            locator.Register<DataProvider.Abstraction.IPhotoProvider, DataProvider.PhotoProvider>();
            locator.Register<DataProvider.Abstraction.IProjectProvider, DataProvider.ProjectProvider>();
            locator.Register<DataProvider.Abstraction.IUnsafeDetailsProvider, DataProvider.UnsafeDetailsProvider>();

            // Services
            locator.Register<Services.Abstraction.ILoginService, LoginService>();
            locator.Register<Services.Abstraction.ISettingsService, SettingsService>();
            locator.Register<Services.Abstraction.IMessageService, MessageService>();
            locator.Register<Services.Abstraction.IFeatureService, FeatureService>();
            locator.Register<Services.Abstraction.IThreadService, ThreadService>();
            locator.Register<Services.Abstraction.IUserPreferenceService, UserPreferenceService>();
            locator.Register<Services.Abstraction.ILabelService, LabelService>();
            locator.Register<Services.Abstraction.IStorageService, StorageService>();
            locator.Register<Services.Abstraction.IMediaService, MediaService>();
            locator.Register<Services.Abstraction.IQrScanService, QrScanService>();
            // This interface lives in the Interfaces namespace, not Services.Abstraction like the
            // rest of this group.
            locator.Register<Interfaces.IAnalyticsProvider, AnalyticsService>();

            // Passing false registers the real classes. A later call to RegisterWebServices(true)
            // passes the same interfaces to Register with the mock classes instead.
            RegisterWebServices(false);
            locator.Register<Services.Abstraction.IDownloadService, DownloadService>();
            // UploadService and SsoService are registered as themselves, so callers ask the
            // locator for the concrete class with no interface in between.
            locator.Register<UploadService, UploadService>();
            locator.Register<SsoService, SsoService>();
        }

        /// <summary>
        /// Registers each web service, or with mock set its mock (Services/Mock) in its place: every web service
        /// then answers with the replies given to it through IMockWebService.SetResponseData, and none reaches a server.
        /// </summary>
        public static void RegisterWebServices(bool mock)
        {
            // In this local function, T is the interface and TReal and TMock are its two classes.
            // The constraints require both to be classes implementing T, so a mismatched triple is
            // a type error.
            void Web<T, TReal, TMock>() where TReal : class, T where TMock : class, T
            {
                // The mock flag is captured from RegisterWebServices, so one flag decides the
                // whole batch. Only all web services or none can be mocked.
                if (mock)
                {
                    ServiceLocator.Current.Register<T, TMock>();
                }
                else
                {
                    ServiceLocator.Current.Register<T, TReal>();
                }
            }

            // Each line maps one interface to its real or mock class. For example, with mock true
            // ILoginWebService resolves to MockLoginWebService, and with false to LoginWebService.
            Web<ILoginWebService, LoginWebService, MockLoginWebService>();
            Web<IRegisterSsoWebService, RegisterSsoWebService, MockRegisterSsoWebService>();
            Web<ISsoConfigWebService, SsoConfigWebService, MockSsoConfigWebService>();
            Web<IPasswordPolicyWebService, PasswordPolicyWebService, MockPasswordPolicyWebService>();
            Web<IPasswordRecoveryWebService, PasswordRecoveryWebService, MockPasswordRecoveryWebService>();
            Web<IChangePasswordWebService, ChangePasswordWebService, MockChangePasswordWebService>();
            Web<IAppVersionWebService, AppVersionWebService, MockAppVersionWebService>();
            // The real class name starts with Get, which the interface name lacks; search for
            // GetMyZoneSettingsWebService when looking for it.
            Web<IMyZoneSettingsWebService, GetMyZoneSettingsWebService, MockMyZoneSettingsWebService>();
            Web<IHandheldSettingsWebService, HandheldSettingsWebService, MockHandheldSettingsWebService>();
            Web<IInspectionDashboardWebService, InspectionDashboardWebService, MockInspectionDashboardWebService>();
            Web<IChecklistWebService, ChecklistWebService, MockChecklistWebService>();
            Web<IIncidentCustomDataWebService, IncidentCustomDataWebService, MockIncidentCustomDataWebService>();
            Web<IJhaDefinitionWebService, JhaDefinitionWebService, MockJhaDefinitionWebService>();
            Web<ICategoryGroupWebService, CategoryGroupWebService, MockCategoryGroupWebService>();
            Web<IMyContractorsWebService, MyContractorsWebService, MockMyContractorsWebService>();
            // The mock class name puts Web before MyProjects, so it reads
            // MockWebMyProjectsService.
            Web<IMyProjectsWebService, MyProjectsWebService, MockWebMyProjectsService>();
            Web<IGetActionItemsWebService, GetActionItemsWebService, MockGetActionItemsWebService>();
            Web<IActionItemProgressWebService, ActionItemProgressWebService, MockActionItemProgressWebService>();
            Web<IMyOpenIssuesWebService, MyOpenIssuesWebService, MockMyOpenIssuesWebService>();
            Web<IInspectionIssuesCorrectWebService, InspectionIssuesCorrectWebService, MockInspectionIssuesCorrectWebService>();
            Web<IInspectionUnreconciledWebService, InspectionUnreconciledWebService, MockInspectionUnreconciledWebService>();
            Web<IInspectionAsInactiveWebService, InspectionAsInactiveWebService, MockInspectionAsInactiveWebService>();
            Web<IInspectionObservationUploadWebService, InspectionObservationUploadWebService, MockInspectionObservationUploadWebService>();
            Web<IInspectionActivateWebService, InspectionActivateWebService, MockInspectionActivateWebService>();
            Web<ISendInspectionReportWebService, SendInspectionReportWebService, MockSendInspectionReportWebService>();
            Web<IIncidentWebService, IncidentWebService, MockIncidentWebService>();
            // The two support mocks are named MockSupportIssueCreateService and
            // MockSupportAttachmentService, without WebService in the name.
            Web<ISupportIssueCreateWebService, SupportIssueCreateWebService, MockSupportIssueCreateService>();
            Web<ISupportIssueAttachmentWebService, SupportIssueAttachmentWebService, MockSupportAttachmentService>();
        }
    }
}
