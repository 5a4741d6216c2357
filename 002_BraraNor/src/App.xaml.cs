using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Mock;
using BraraNor.View;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BraraNor
{
    /// <summary>
    /// The Forms application: registers the services, restores the signed-in user and owns the
    /// root page (menu drawer plus one navigation stack per menu page).
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            CurrentApp = this;
        }

        /// <summary>
        /// The running application.
        /// </summary>
        public static App CurrentApp { get; private set; }

        /// <summary>
        /// Screen size the platform head reports at start.
        /// </summary>
        public static int ScreenHeight { get; set; }

        public static int ScreenWidth { get; set; }

        /// <summary>
        /// While set, the root page does not prompt for an incomplete or overdue sync.
        /// </summary>
        public bool SuppressSyncReminder { get; set; }

        private RootPage Root => MainPage as RootPage;

        /// <summary>
        /// Registers the services afresh and restores the user signed in before, then builds the app.
        /// </summary>
        public static async Task<App> CreateAsync(GarnoTecLaunchOptions launchOptions)
        {
            await InitServicesAsync();
            return new App();
        }

        /// <summary>
        /// Registers the services afresh and restores the user signed in before; also for a push that comes
        /// with no activity alive.
        /// </summary>
        public static async Task InitServicesAsync()
        {
            ServiceLocator.Current.UnregisterAll();
            RegisterServices();
            await LoginService.Instance.InitUserAsync();
        }

        public void GoToMainRootPage(GarnoTecLaunchOptions launchOptions = null)
        {
            MainPage = new RootPage(launchOptions);
        }

        public Task MenuChange(string pageType, GarnoTecLaunchOptions launchOptions)
        {
            return Root.NavigateAsyncToPage(pageType, launchOptions);
        }

        public Task PopMenuPagesToRoot()
        {
            return Root.PopMenuPagesToRoot();
        }

        public Task Sync()
        {
            return Root.Sync();
        }

        public void ChangeMenuIsPresented(bool isPresented)
        {
            Root.IsPresented = isPresented;
        }

        public Task GoToOpenIssuesPage(string categoryId)
        {
            return MenuChange("BraraNor.View.OpenIssuesListPage", new GarnoTecLaunchOptions());
        }

        public Task GoToInspectionPage(int groupId)
        {
            return MenuChange("BraraNor.View.InspectionsListPage", new GarnoTecLaunchOptions { Mode = GarnoTecLaunchOptionsMode.QR_CODE, QrCodeGroupId = groupId });
        }

        /// <summary>
        /// Mock-service mode, for UI tests: every web service is replaced by its mock, which answers with the
        /// replies in data, e.g. {"ILoginWebService": [{"url": "", "method": "POST", "response": {...}}]}: per
        /// web service interface, its replies by URL (the mocks answer under "") and verb (GET when the
        /// app sends no body, POST when it does). A response may be JSON or a string. Replies set before are dropped.
        /// </summary>
        public void SetMockServiceData(string data)
        {
            RegisterWebServices(true);
            var get = typeof(IServiceLocator).GetMethod(nameof(IServiceLocator.Get));
            foreach (var service in JObject.Parse(data).Properties())
            {
                var type = typeof(IWebService).Assembly.GetTypes().Single(t => t.IsInterface && t.Name == service.Name);
                var mock = (IMockWebService)get.MakeGenericMethod(type).Invoke(ServiceLocator.Current, new object[] { false });
                foreach (var reply in service.Value)
                {
                    var response = reply["response"];
                    mock.SetResponseData((string)reply["url"] ?? string.Empty,
                        response.Type == JTokenType.String ? (string)response : response.ToString(Formatting.None),
                        new HttpMethod((string)reply["method"] ?? "GET"));
                }
            }
        }

        /// <summary>
        /// A menu page's stack went back to its first page: work done on the pages above may have
        /// changed the unsynced total the menu shows.
        /// </summary>
        public static void OnPoppedToRoot(object sender, NavigationEventArgs e)
        {
            if (ViewModelLocator.Instance.HasViewModel<ViewModel.MainViewModel>())
            {
                ViewModelLocator.Instance.Get<ViewModel.MainViewModel>().UpdateTotalSyncCount();
            }
        }
    }
}
