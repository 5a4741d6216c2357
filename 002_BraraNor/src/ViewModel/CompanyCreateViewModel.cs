/*
 * Backs a popup that asks for a new contractor name. The caller supplies an async callback:
 * CreateCommand checks the entered name and passes it to that callback, and CancelCommand pops the
 * popup. Setting the name clears any error text shown.
 */
using System;
using BraraNor.Services;
using System.Threading.Tasks;

namespace BraraNor.ViewModel
{
    public class CompanyCreateViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing store for NewCompany; it starts null, which CreateAsync treats as an empty name.
        /// </summary>
        string newCompany { get; set; }

        /// <summary>
        /// Receives the accepted name; nothing here closes the popup after it completes.
        /// </summary>
        Func<string, Task> action { get; set; }

	    public CompanyCreateViewModel(Func<string, Task> action)
	    {
	        this.action = action;
	        Title = $"Add {LabelService.Instance.LabelContractor()}";
            CancelCommand = GetCommand(CancelAsync);
			CreateCommand = GetCommand(CreateAsync);
	    }

        public string SubTitle => $"Enter name of new {LabelService.Instance.LabelContractor()}:";
        public string NewCompany
        {
            get
            {
                return newCompany;
            }
            set
            {
                if (this.newCompany != value)
                {
                    this.newCompany = value;
                    NotifyPropertyChanged("NewCompany");
                }
                // Runs even when the value is unchanged, so any set clears the error.
                ErrorText = string.Empty;
            }
        }


        public System.Windows.Input.ICommand CancelCommand { get; set; }

        public System.Windows.Input.ICommand CreateCommand { get; set; }

        string errorText;
        public string ErrorText
        {
            get
            {
                return errorText;
            }
            set
            {
                if (this.errorText != value)
                {
                    this.errorText = value;
                    NotifyPropertyChanged("ErrorText");
                }
            }
        }

        private async Task CancelAsync()
        {
            await NavigationDelegate?.PopPopupAsync();
        }

        private async Task CreateAsync()
        {

            // Trim is used only for the check: "  " is rejected, while " x " passes and reaches
            // the callback with its spaces kept.
            if (NewCompany != null && NewCompany.Trim().Length > 0)
            {
                await action.Invoke(NewCompany);
            }
            else
            {
                ErrorText = "Name should not be empty";
            }
        }

    }
}
