/*
 * A popup view model that asks the user to re-enter credentials and reports the outcome through a
 * callback supplied by the caller. The constructor prefills the username and server URL from the
 * current account, or from stored settings where the account value is missing or blank. Continue
 * checks all three fields, sends a registration request carrying the stored sync id to the login
 * service, then calls the callback with true and closes the popup. Cancel calls the callback with
 * false and closes the popup. Failures and blank fields only set ErrorText, and editing any field
 * clears it.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using BraraNor.Services;
using BraraNor.Services.Exceptions;
using System.Windows.Input;
using BraraNor.ServiceModel;

namespace BraraNor.ViewModel
{
    public class ReauthenticateViewModel : BaseViewModel
    {
        private string username;
        private string serverUrl;
        /// <summary>
        /// Always awaited before the popup is popped, so the caller handles the result while the
        /// popup is still open.
        /// </summary>
        private Func<bool, Task> Callback { get; set; }

        ICommand needHelpCommand;
        ICommand cancelCommand;

        public ReauthenticateViewModel(Func<bool, Task> callback)
        {
            Callback = callback;
            
            Title = LabelService.Instance.GetLabel("AuthenticationRequiredPopupTitle");
            SubTitle = LabelService.Instance.GetLabel("AuthenticationRequiredPopupBody");

            var currentUser = LoginService.Instance.CurrentAccount;

            // For example, a current account whose Username is whitespace falls back to the
            // settings username. Assigning through the property also runs ResetError, which does
            // nothing here because ErrorText is still null.
            Username = currentUser != null && !string.IsNullOrWhiteSpace(currentUser.Username)
                                        ? currentUser.Username
                                        : SettingsService.Instance.Username;

            this.ServerUrl = currentUser != null && !string.IsNullOrWhiteSpace(currentUser.ZoneUrl)
                                        ? currentUser.ZoneUrl
                                        : SettingsService.Instance.ZoneUrl;
        }

        public string NeedHelpLabel
        {
            get
            {
                return Strings.enUS.LabelCodes.LoginNeedHelp;
            }
        }

        public ICommand NeedHelpCommand
        {
            get
            {
                return needHelpCommand ?? (needHelpCommand = this.GetCommand(async () =>
                {
                    // Reads Username and ServerUrl when the command runs, so edits the user made
                    // in this popup carry over to password recovery.
                    await NavigationDelegate.PushPopupAsync("BraraNor.View.PasswordRecoveryPage", new PasswordRecoveryViewModel(this.Username, this.ServerUrl), NavigationDelegate);
                }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Built once and cached, as the help command is; ContinueCommand below instead
                // builds a new command on every read.
                return cancelCommand ?? (cancelCommand = this.GetCommand(this.Cancel));
            }
        }
        public async Task Cancel()
        {
            await Callback(false);
            await NavigationDelegate.PopPopupAsync();
        }

        public string SubTitle
        {
            get; private set;
        }

        public ICommand ContinueCommand
        {
            get { return this.GetCommand(this.ContinueAsync); }
        }


        private async Task ContinueAsync()
        {
            // Password has no prefill, so the user must type it before any request is sent.
            if (!string.IsNullOrWhiteSpace(Username)
                && !string.IsNullOrWhiteSpace(Password)
                && !string.IsNullOrWhiteSpace(ServerUrl))
            {

                try
                {
                    var syncId = SettingsService.Instance.SyncId;

                    var request = new RegistrationRequest(
                        Username,
                        Password,
                        null,
                        ServerUrl,
                        syncId);

                    // If this throws, the callback and the popup close are both skipped, leaving
                    // the popup open with an error shown.
                    await LoginService.Instance.ModifyLoginAsync(request);

                    await Callback(true);

                    await NavigationDelegate.PopPopupAsync();
                }
                catch (Exception ex)
                {
                    // These exception types show their own message; any other exception shows a
                    // generic label instead.
                    if (ex is ConnectionException || ex is WebServiceAuthException || ex is SyncException || ex is WebException)
                    {
                        ErrorText = ex.Message;
                    }
                    else
                    {
                        ErrorText = LabelService.Instance.GetLabel("UnexpectedErrorMessage");
                    }
                }
            }
            else
            {
                ErrorText = LabelService.Instance.GetLabel("ErrorCompleteAllFields");
            }
        }


        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
                ResetError();
            }
        }
        private string _Password;
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
                ResetError();
            }
        }
        public string ServerUrl
        {
            get
            {
                return serverUrl;
            }
            set
            {
                serverUrl = value;
                ResetError();
            }
        }

        private void ResetError()
        {
            // Runs on every field edit. A set error is cleared, and the ErrorText setter then
            // raises a change notification only when the value actually differs.
            if (!string.IsNullOrWhiteSpace(this.ErrorText))
            {
                this.ErrorText = string.Empty;
            }
        }

        public string ErrorText
        {
            get
            {
                return _ErrorText;
            }
            set
            {
                if (_ErrorText != value)
                {
                    _ErrorText = value;
                    NotifyPropertyChanged("ErrorText");
                }
            }
        }
        private string _ErrorText { get; set; }

    }
}
