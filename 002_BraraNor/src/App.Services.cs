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
            locator.Register<DataProvider.Abstraction.ICustomDataFieldProvider, DataProvider.CustomDataFieldProvider>();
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
            locator.Register<Interfaces.IAnalyticsProvider, AnalyticsService>();

            // Web services
            locator.Register<Services.Abstraction.ILoginWebService, Services.WebServices.LoginWebService>();
            locator.Register<Services.Abstraction.WebServices.IRegisterSsoWebService, Services.WebServices.RegisterSsoWebService>();
            locator.Register<Services.Abstraction.WebServices.ISsoConfigWebService, Services.WebServices.SsoConfigWebService>();
            locator.Register<Services.Abstraction.WebServices.IPasswordPolicyWebService, Services.WebServices.PasswordPolicyWebService>();
            locator.Register<Services.Abstraction.WebServices.IPasswordRecoveryWebService, Services.WebServices.PasswordRecoveryWebService>();
            locator.Register<Services.Abstraction.WebServices.IChangePasswordWebService, Services.WebServices.ChangePasswordWebService>();
            locator.Register<Services.Abstraction.WebServices.IAppVersionWebService, Services.WebServices.AppVersionWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyZoneSettingsWebService, Services.WebServices.GetMyZoneSettingsWebService>();
            locator.Register<Services.Abstraction.WebServices.IHandheldSettingsWebService, Services.WebServices.HandheldSettingsWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionDashboardWebService, Services.WebServices.InspectionDashboardWebService>();
            locator.Register<Services.Abstraction.WebServices.IChecklistWebService, Services.WebServices.ChecklistWebService>();
            locator.Register<Services.Abstraction.WebServices.IIncidentCustomDataWebService, Services.WebServices.IncidentCustomDataWebService>();
            locator.Register<Services.Abstraction.WebServices.IJhaDefinitionWebService, Services.WebServices.JhaDefinitionWebService>();
            locator.Register<Services.Abstraction.WebServices.ICategoryGroupWebService, Services.WebServices.CategoryGroupWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyContractorsWebService, Services.WebServices.MyContractorsWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyProjectsWebService, Services.WebServices.MyProjectsWebService>();
            locator.Register<Services.Abstraction.WebServices.IGetActionItemsWebService, Services.WebServices.GetActionItemsWebService>();
            locator.Register<Services.Abstraction.WebServices.IActionItemProgressWebService, Services.WebServices.ActionItemProgressWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyOpenIssuesWebService, Services.WebServices.MyOpenIssuesWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionIssuesCorrectWebService, Services.WebServices.InspectionIssuesCorrectWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionUnreconciledWebService, Services.WebServices.InspectionUnreconciledWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionAsInactiveWebService, Services.WebServices.InspectionAsInactiveWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionObservationUploadWebService, Services.WebServices.InspectionObservationUploadWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionActivateWebService, Services.WebServices.InspectionActivateWebService>();
            locator.Register<Services.Abstraction.WebServices.ISendInspectionReportWebService, Services.WebServices.SendInspectionReportWebService>();
            locator.Register<Services.Abstraction.WebServices.IIncidentWebService, Services.WebServices.IncidentWebService>();
            locator.Register<Services.Abstraction.WebServices.ISupportIssueCreateWebService, Services.WebServices.SupportIssueCreateWebService>();
            locator.Register<Services.Abstraction.WebServices.ISupportIssueAttachmentWebService, Services.WebServices.SupportIssueAttachmentWebService>();
            locator.Register<Services.Abstraction.IDownloadService, DownloadService>();
            locator.Register<UploadService, UploadService>();
            locator.Register<SsoService, SsoService>();
        }

        /// <summary>
        /// Puts the mock web services (Services/Mock) in place of the real ones: every web service then answers
        /// with the replies given to it through IMockWebService.SetResponseData, and none reaches a server.
        /// </summary>
        public static void RegisterMockWebServices()
        {
            var locator = ServiceLocator.Current;

            locator.Register<Services.Abstraction.ILoginWebService, Services.Mock.MockLoginWebService>();
            locator.Register<Services.Abstraction.WebServices.IRegisterSsoWebService, Services.Mock.MockRegisterSsoWebService>();
            locator.Register<Services.Abstraction.WebServices.ISsoConfigWebService, Services.Mock.MockSsoConfigWebService>();
            locator.Register<Services.Abstraction.WebServices.IPasswordPolicyWebService, Services.Mock.MockPasswordPolicyWebService>();
            locator.Register<Services.Abstraction.WebServices.IPasswordRecoveryWebService, Services.Mock.MockPasswordRecoveryWebService>();
            locator.Register<Services.Abstraction.WebServices.IChangePasswordWebService, Services.Mock.MockChangePasswordWebService>();
            locator.Register<Services.Abstraction.WebServices.IAppVersionWebService, Services.Mock.MockAppVersionWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyZoneSettingsWebService, Services.Mock.MockMyZoneSettingsWebService>();
            locator.Register<Services.Abstraction.WebServices.IHandheldSettingsWebService, Services.Mock.MockHandheldSettingsWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionDashboardWebService, Services.Mock.MockInspectionDashboardWebService>();
            locator.Register<Services.Abstraction.WebServices.IChecklistWebService, Services.Mock.MockChecklistWebService>();
            locator.Register<Services.Abstraction.WebServices.IIncidentCustomDataWebService, Services.Mock.MockIncidentCustomDataWebService>();
            locator.Register<Services.Abstraction.WebServices.IJhaDefinitionWebService, Services.Mock.MockJhaDefinitionWebService>();
            locator.Register<Services.Abstraction.WebServices.ICategoryGroupWebService, Services.Mock.MockCategoryGroupWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyContractorsWebService, Services.Mock.MockMyContractorsWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyProjectsWebService, Services.Mock.MockWebMyProjectsService>();
            locator.Register<Services.Abstraction.WebServices.IGetActionItemsWebService, Services.Mock.MockGetActionItemsWebService>();
            locator.Register<Services.Abstraction.WebServices.IActionItemProgressWebService, Services.Mock.MockActionItemProgressWebService>();
            locator.Register<Services.Abstraction.WebServices.IMyOpenIssuesWebService, Services.Mock.MockMyOpenIssuesWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionIssuesCorrectWebService, Services.Mock.MockInspectionIssuesCorrectWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionUnreconciledWebService, Services.Mock.MockInspectionUnreconciledWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionAsInactiveWebService, Services.Mock.MockInspectionAsInactiveWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionObservationUploadWebService, Services.Mock.MockInspectionObservationUploadWebService>();
            locator.Register<Services.Abstraction.WebServices.IInspectionActivateWebService, Services.Mock.MockInspectionActivateWebService>();
            locator.Register<Services.Abstraction.WebServices.ISendInspectionReportWebService, Services.Mock.MockSendInspectionReportWebService>();
            locator.Register<Services.Abstraction.WebServices.IIncidentWebService, Services.Mock.MockIncidentWebService>();
            locator.Register<Services.Abstraction.WebServices.ISupportIssueCreateWebService, Services.Mock.MockSupportIssueCreateService>();
            locator.Register<Services.Abstraction.WebServices.ISupportIssueAttachmentWebService, Services.Mock.MockSupportAttachmentService>();
        }
    }
}
