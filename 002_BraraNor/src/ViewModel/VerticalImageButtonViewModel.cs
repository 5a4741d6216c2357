/*
 * Holds a button's caption and the command run when it is tapped. Both are set by the constructor,
 * and neither raises change notification.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraraNor.ExtensionMethods;
using BraraNor.ViewModel;

namespace BraraNor.ViewModel
{
    public class VerticalImageButtonViewModel : BaseViewModel
    {
        public VerticalImageButtonViewModel(string text, ICommand tapCommand)
        {
            Text = text;
            TapCommand = tapCommand;
        }

        public string Text { get; set; }

        public ICommand TapCommand { get; set; }
    }
}
