/*
 * Shows a popup for re-entering credentials: on appearing it binds the view model, blocks closing
 * by background tap and focuses the password field, and the back button cancels through the view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReauthenticatePage : GarnoTecPopupPage
    {
        public ReauthenticatePage()
        {
            InitializeComponent();

            // KeyboardFlags.None turns off capitalization, spellcheck and suggestions for these
            // entries.
            userNameEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);
            serverUrlEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BindingContext = ViewModel;
            CloseWhenBackgroundIsClicked = false;

            passwordEntry.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            if (ViewModel != null && ViewModel is BraraNor.ViewModel.ReauthenticateViewModel)
            {
                (ViewModel as BraraNor.ViewModel.ReauthenticateViewModel).Cancel();
                // Returning false after Cancel leaves the back press unhandled, so default back
                // handling still runs.
                return false;
            }

            return base.OnBackButtonPressed();
        }
    }
}
