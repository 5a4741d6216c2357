/*
 * Backs the single sign-on popup. The constructor builds both commands and loads the instruction
 * and button texts from the label service. Cancel only closes the popup, while Login closes the
 * popup and then a modal page before starting OAuth against ServerUrl.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Delegates;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Logging;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Utility;
using BraraNor.View;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class LoginSingleSignOnViewModel : BaseViewModel
    {
        bool busy;

        public LoginSingleSignOnViewModel()
        {
            LoginCommand = GetCommand(Login);
            InstructionText = LabelService.Instance.GetLabel("LoginSsoInstruction");
            ContinueText = LabelService.Instance.GetLabel("Mobile.continue");
            CancelText = LabelService.Instance.GetLabel("Mobile_cancel");
            CancelCommand = GetCommand(async () =>
            {
                await NavigationDelegate?.PopPopupAsync();
            });
        }

        public bool Busy
        {
            get { return busy; }
            set
            {
                // Notifies on every set, including when the value is unchanged.
                busy = value;
                NotifyPropertyChanged(nameof(Busy));
            }
        }

        /// <summary>
        /// Plain auto-property without notification; it must be set before LoginCommand runs,
        /// because Login reads it when starting OAuth.
        /// </summary>
        public string ServerUrl { get; set; }

        public string InstructionText { get; private set; }

        public string CancelText { get; private set; }

        public string ContinueText { get; private set; }

        public ICommand LoginCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        async Task Login()
        {
            await NavigationDelegate?.PopPopupAsync();
            await NavigationDelegate?.PopModalAsync();
            // The two pops run before the try, so their exceptions are not logged here. Any
            // exception from StartNewOAuth is logged and not rethrown, and finally always clears
            // Busy.
            try
            {
                Busy = true;
                await SsoService.Instance.StartNewOAuth(ServerUrl);
            }
            catch (Exception e)
            {
                await Log.Instance.LogException(e);
            }
            finally
            {
                Busy = false;
            }
        }
    }
}
