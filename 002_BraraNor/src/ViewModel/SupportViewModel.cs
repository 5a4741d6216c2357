/*
 * Backs the support menu, which lists grouped support entries. When the view calls
 * ShowSupportScreen, the model acts on the selected entry's type: it opens a help, resource,
 * contact, password or preferences page, or places a support phone call. It registers itself with
 * ViewModelLocator when created, and ResetSupportItems reloads the list in place. If the phone
 * permission is missing it is requested once; if still refused, the user is offered the device
 * settings.
 */
using System.Threading.Tasks;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Model;
using BraraNor.Model.Authentication;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.Utility;
using BraraNor.ViewModel.Exceptions;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SupportViewModel : BaseViewModel
    {
        public SupportViewModel()
        {
            ViewModelLocator.Instance.Register<SupportViewModel>(this);
            SupportItems = new ObservableRangeCollection<GroupedSupportModel>( GroupedSupportModel.GetSupportItems());
        }

        /// <summary>
        /// The display form appears in the call prompt, and the digits-only form is what the dialer
        /// receives.
        /// </summary>
        private readonly string PHONE_NUMBER_DISPLAY = "1-800-555-0100";
        private readonly string PHONE_NUMBER_DIAL = "18005550100";

        public ObservableRangeCollection<GroupedSupportModel> SupportItems { get; private set; }

        private SupportModel _SelectedItem;
        public SupportModel SelectedItem {
            get => _SelectedItem;
            set {
                _SelectedItem = value;
            }
        }

        /// <summary>
        /// SelectedItem must be set before this runs. Only DevicePermissionException is caught
        /// here; every other exception reaches the caller.
        /// </summary>
        public async Task ShowSupportScreen()
        {
            try
            {
                // Set only by the cases that need the signed-in account.
                UserAccount account = null;

                switch (SelectedItem.supportType)
                {
                    case SupportType.HELP_TOPIC:
                        await NavigationDelegate.PushAsync("BraraNor.View.SupportHelpTopicsPage",
                            new SupportHelpTopicsViewModel());
                        break;
                    case SupportType.USER_RESOURCE:
                    // Both resource types share one page: the entry's subtitle is passed as the
                    // URL and its title as the page title.
                    case SupportType.SAFETY_CARY: // use single resource page
                        await NavigationDelegate.PushAsync("BraraNor.View.SupportResourcePage",
                            new SupportResourceViewModel(SelectedItem.supportItemSubTitle, SelectedItem.supportItemTitle));
                        break;
                    case SupportType.CALL_SUPPORT:
                        // ShowAlert returns true when the Call button is chosen, and only then is
                        // the dial attempted.
                        var userResponse = await NavigationDelegate.ShowAlert(LabelCodes.CallSupport, PHONE_NUMBER_DISPLAY, LabelCodes.Call, LabelCodes.Cancel);
                        if (userResponse)
                        {
                            var dialer = DependencyService.Get<IDialer>();

                            var neededPermissions = Plugin.Permissions.Abstractions.Permission.Phone;

                            // The status is checked first and requested only when not granted. The
                            // phone entry in the request result then replaces the earlier status.
                            var permissionStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(neededPermissions);

                            if (permissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            {
                                var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new[] { neededPermissions });
                                results.TryGetValue(neededPermissions, out permissionStatus);
                            }

                            // If the permission is still not granted, the exception jumps to the
                            // catch below, which offers the settings page.
                            if (permissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                                throw new DevicePermissionException();

                            await dialer?.Dial(PHONE_NUMBER_DIAL);
                        }
                        break;
                    case SupportType.EMAIL_FEEDBACK:
                        var emailService = DependencyService.Get<IEmailService>();
                        account = LoginService.Instance.CurrentAccount;
                        await NavigationDelegate.PushAsync("BraraNor.View.SupportContactView", new SupportContactViewModel(SupportContactMode.Feedback, account));
                        break;
                    case SupportType.EMAIL_SUPPORT:
                        account = LoginService.Instance.CurrentAccount;
                        await NavigationDelegate.PushAsync("BraraNor.View.SupportContactView", new SupportContactViewModel(SupportContactMode.Issue, account));
                        break;
                    case SupportType.ACCOUNT_PASSWORD_CHANGE:
                        await RecordAnalyticsEvent("Change Password Support Screen");
                        account = LoginService.Instance.CurrentAccount;
                        // SSO accounts get a warning alert instead of the password change page.
                        if (account.IsSsoUser)
                        {
                            await NavigationDelegate.ShowAlert(LabelCodes.SsoChangePasswordWarningTitle, LabelCodes.SsoChangePasswordWarningBody, LabelCodes.Okay);
                        }
                        else
                        {
                            await NavigationDelegate.PushAsync("BraraNor.View.PasswordChangePage", new PasswordChangeViewModel());
                        }
                        break;
                    case SupportType.USER_PREFERENCES:
                        await NavigationDelegate.PushAsync("BraraNor.View.UserPreferencesPage", new UserPreferencesViewModel());
                        break;
                    // These two types do nothing in this handler.
                    case SupportType.APP_INFO:
                        break;
                    case SupportType.SEND_FILES:
                        break;
                }
            }
            catch (DevicePermissionException ex)
            {
                // Choosing the settings button opens the device settings page; either way the
                // exception message is written to the log.
                var goToSettings = await NavigationDelegate.ShowAlert(LabelCodes.Alert, LabelCodes.PhonePermissionsRequired, LabelCodes.GoToSettings, LabelCodes.Cancel);
                if (goToSettings)
                {
                    ServiceLocator.Current.Get<ISettingsService>().LaunchSettingsPage();
                }
                await Log.Instance.Write(ex.Message);
            }
        }

        public string VersionInfo {
            get {
                var appInfo = DependencyService.Get<IAppInfo>();
                return $"Version {appInfo.getAppVersion()} ({appInfo.getBuildNumber()}) \n Copyright © {System.DateTime.Now.Year}\nNorthwind Labs, Inc";
            }
        }

        /// <summary>
        /// ReplaceRange swaps the contents of the existing collection, so views bound to
        /// SupportItems keep the same instance.
        /// </summary>
        public void ResetSupportItems() {
            var goupedSupportItems = GroupedSupportModel.GetSupportItems();
            SupportItems.ReplaceRange(goupedSupportItems);
            NotifyPropertyChanged(nameof(SupportItems));

        }
    }
}
