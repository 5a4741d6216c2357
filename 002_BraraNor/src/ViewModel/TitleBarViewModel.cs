/*
 * Abstract base for modal screens with a cancel and a submit button in the title bar. Both
 * constructors bind CancelCommand to DiscardChanges, which pops the modal page. SubmitCommand and
 * Dirty are left for subclasses to set and use, and the button captions default to "Cancel" and
 * "Save".
 */
using System;
using System.Threading.Tasks;

using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Services.Abstraction;

namespace BraraNor.ViewModel
{
    abstract public class TitleBarViewModel : BaseViewModel
    {   
        public string CancelText { get; set; } = "Cancel";
        public string SubmitText { get; set; } = "Save";

        protected TitleBarViewModel() : base()
        {
            CancelCommand = GetCommand(DiscardChanges);
        }

        protected TitleBarViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator, null)
        {
            CancelCommand = GetCommand(DiscardChanges);
        }

        public System.Windows.Input.ICommand CancelCommand { get; set; }

        public System.Windows.Input.ICommand SubmitCommand { get; set; }

        public bool Dirty { get; set; }

        /// <summary>
        /// Subclasses can override this to change what cancel does. This version only pops the
        /// current modal page.
        /// </summary>
        protected async virtual Task DiscardChanges()
        {
            await NavigationDelegate.PopModalAsync(true);
        }
    }
}
