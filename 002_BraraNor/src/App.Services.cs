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

            // Services
            locator.Register<Services.Abstraction.ISettingsService, SettingsService>();
            locator.Register<Services.Abstraction.IMessageService, MessageService>();
            locator.Register<Services.Abstraction.IFeatureService, FeatureService>();
            locator.Register<Services.Abstraction.IThreadService, ThreadService>();
            locator.Register<Services.Abstraction.IUserPreferenceService, UserPreferenceService>();
        }
    }
}
