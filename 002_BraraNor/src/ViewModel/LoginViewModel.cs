/*
 * Drives the login page, prefilling the user name and zone URL from SettingsService. Every edit to
 * the three inputs clears ErrorText, and only ErrorText raises a change notification. LoginCommand
 * runs LoginAsync, which requires all fields, ensures a sync id exists and calls LoginService.
 * Only on success does it store the trimmed name and URL, close the modal page and raise the login
 * event. A failure leaves the page open with a message.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Events;
using BraraNor.Services;
using BraraNor.Services.Exceptions;
using BraraNor.ServiceModel;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The login page: user name, password and zone URL; a successful login closes the page and
    /// raises the login event, a failed one shows why on the page.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private string username;
        private string password;
        private string serverUrl;
        private string errorText;

        public LoginViewModel()
        {
            Title = "Log in";
            username = SettingsService.Instance.Username;
            serverUrl = SettingsService.Instance.ZoneUrl;
            LoginCommand = GetCommand(LoginAsync);
            // The popup gets the zone URL as it stands when the command runs, not as it was when
            // the page opened.
            SsoCommand = GetCommand(() => NavigationDelegate.PushPopupAsync("BraraNor.View.LoginSingleSignOnPage",
                new LoginSingleSignOnViewModel { ServerUrl = ServerUrl }, NavigationDelegate));
        }

        public ICommand LoginCommand { get; }

        /// <summary>
        /// Opens the single sign-on popup for the zone URL entered so far.
        /// </summary>
        public ICommand SsoCommand { get; }

        public string Username
        {
            get { return username; }
            // Any edit clears the message, so a stale error disappears as soon as the user types.
            set { username = value; ErrorText = string.Empty; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; ErrorText = string.Empty; }
        }

        public string ServerUrl
        {
            get { return serverUrl; }
            set { serverUrl = value; ErrorText = string.Empty; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set
            {
                // Only a real change notifies, so after the first clear the repeated clears from
                // typing raise nothing.
                if (errorText != value)
                {
                    errorText = value;
                    NotifyPropertyChanged("ErrorText");
                }
            }
        }

        private async Task LoginAsync()
        {
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(ServerUrl))
            {
                ErrorText = LabelService.Instance.GetLabel("ErrorCompleteAllFields");
                return;
            }

            try
            {
                // The sync id is created once and kept in settings, so later logins reuse it.
                if (string.IsNullOrWhiteSpace(SettingsService.Instance.SyncId))
                {
                    SettingsService.Instance.SyncId = Guid.NewGuid().ToString();
                }
                // The user name and URL are trimmed, but the password is sent exactly as typed.
                await LoginService.Instance.LoginAsync(new RegistrationRequest(Username.Trim(), Password, null, ServerUrl.Trim(), SettingsService.Instance.SyncId));
            }
            catch (Exception ex)
            {
                // Messages of the known web, authentication, sync and timeout exceptions are shown
                // as they are; any other exception shows a generic label.
                ErrorText = ex is WebException || ex is WebServiceAuthException || ex is SyncException || ex is WebServiceTimeoutException
                    ? ex.Message
                    : LabelService.Instance.GetLabel("UnexpectedErrorMessage");
                return;
            }

            // Settings are written only after a successful login, so a failed attempt keeps the
            // previous user and zone.
            SettingsService.Instance.Username = Username.Trim();
            SettingsService.Instance.ZoneUrl = ServerUrl.Trim();
            await NavigationDelegate.PopModalAsync(false);
            // The page is closed before listeners of the login event run.
            DispatcherService.Instance.OnLogin(this, EventArgs.Empty);
        }
    }
}
