/*
 * Backs a popup that collects a first and last name for a new contact. CreateCommand passes both
 * names to a caller-supplied async callback only when each holds non-whitespace text; otherwise it
 * sets ErrorText. CancelCommand pops the popup, and setting either name clears ErrorText.
 */
using System;
using System.Threading.Tasks;
using BraraNor.Services;
using System.Windows.Input;

namespace BraraNor.ViewModel
{
	public class ContactCreateViewModel : BaseViewModel
    {
        /// <summary>
        /// Receives the first name, then the last name, in that order; the popup is not closed here
        /// after it completes.
        /// </summary>
        Func<string, string, Task> action { get; set; }

        public ContactCreateViewModel(Func<string, string, Task> action)
		{
			this.action = action;
			CreateCommand = GetCommand(CreateAsync);
            CancelCommand = GetCommand(CancelAsync);
		}

        public string Title => $"Add {LabelService.Instance.LabelContact()}";
        public string SubTitle => $"Enter name of new {LabelService.Instance.LabelContact()}:";

	    string firstName { get; set; }
	    public string FirstName
	    {
	        get
	        {
	            return firstName;
	        }
	        set
	        {
	            if (firstName != value)
	            {
	                firstName = value;
	                NotifyPropertyChanged(nameof(FirstName));
	            }
	            // Cleared on every set, even when the value is unchanged, so editing either field
	            // hides the last validation message.
	            ErrorText = "";
	        }
	    }

	    string lastName { get; set; }
	    public string LastName
	    {
	        get
	        {
	            return lastName;
	        }
	        set
	        {
	            if (lastName != value)
	            {
	                lastName = value;
	                NotifyPropertyChanged(nameof(LastName));
	            }
	            ErrorText = "";
	        }
	    }

	    public ICommand CancelCommand { get; set; }
        public ICommand CreateCommand { get; set; }

	    private async Task CreateAsync()
	    {
	        // Both names are required. For example, FirstName "x" with LastName " " fails the
	        // trimmed check and sets the error. Accepted values are passed untrimmed.
	        if (FirstName != null && FirstName.Trim().Length > 0 && LastName != null && LastName.Trim().Length > 0)
	        {
	            await action.Invoke(FirstName, LastName);
	        }
	        else
	        {
	            ErrorText = "Please complete both first & last name.";
	        }
	    }


	    string errorText { get; set; }

	    public string ErrorText {
	        get
	        {
	            return errorText;
	        }
	        set
	        {
	            if (errorText != value)
	            {
	                errorText = value;
	                NotifyPropertyChanged(nameof(ErrorText));
	            }
	        }
	    }

	    private async Task CancelAsync()
	    {
            await NavigationDelegate?.PopPopupAsync();
        }

    }
}
