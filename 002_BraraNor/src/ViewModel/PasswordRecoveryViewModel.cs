/*
 * Runs a password recovery popup. The constructor takes the username and server URL from its
 * caller, sets the title and submit text, and wires Submit plus a cancel command that closes the
 * popup. Submit checks, in order, that a server URL is present, that a username or e-mail address
 * is given and that the internet is reachable; it shows an alert and stops at the first check that
 * fails. Only then does it ask the login service to send recovery mail. It closes the popup when
 * the service returns true and keeps it open with an alert when it returns false.
 */
using Rg.Plugins.Popup.Extensions;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Interfaces;
using BraraNor.Model;
using BraraNor.Model.Authentication;
using BraraNor.Services;
using BraraNor.Services.Exceptions;
using System;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class PasswordRecoveryViewModel : TitleBarViewModel
    {
        public PasswordRecoveryViewModel(string userName, string serverUrl)
        {
            this.Title = LabelService.Instance.GetLabel("RecoverAccount");
            this.ServerUrl = serverUrl;
            this.Username = userName;

            this.SubmitCommand = GetCommand(Submit);
            this.CancelCommand = GetCommand(async () =>
            {
                await NavigationDelegate?.PopPopupAsync();
            });
            this.SubmitText = "Submit";
        }

        public string ServerUrl { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// Has no initial value and stays null until set; the IsNullOrWhiteSpace checks in Submit
        /// accept null.
        /// </summary>
        public string EmailAddress { get; set; }

        private async System.Threading.Tasks.Task Submit()
        {
            if (string.IsNullOrWhiteSpace(this.ServerUrl))
            {
                await this.NavigationDelegate.ShowAlert("Required", "You must enter your Server Url. If you do not know this, please contact Customer Support.", "Ok");
            }
            else if (string.IsNullOrWhiteSpace(this.Username) && string.IsNullOrWhiteSpace(this.EmailAddress))
            {
                await this.NavigationDelegate.ShowAlert("Alert", "You must enter either your Username or E-mail Address.", "Ok");
            }
            else if (DependencyService.Get<IConnectivity>().IsInternetAvailable())
            {
                try
                {
                    var response = await LoginService.Instance.RecoverPasswordAsync(this.ServerUrl, this.Username, this.EmailAddress);

                    if (response)
                    {
                        await this.NavigationDelegate.ShowAlert("Recovery Requested", "If the information provided is correct, you should receive an e-mail with password recovery information.", "Ok");
                        await this.NavigationDelegate.PopPopupAsync();
                    }
                    else
                    {
                        await this.NavigationDelegate.ShowAlert("Alert", "Something went wrong. Please check the information you provided and try again.", "Ok");
                    }
                }
                catch (SyncException sex)
                {
                    await this.NavigationDelegate.ShowAlert("Error", sex.Message, "Ok");
                }
            }
            else
            {
                await this.NavigationDelegate.ShowAlert("Alert", LabelService.Instance.GetLabel("connection_unavailable"), "Ok");
            }
        }
    }
}
