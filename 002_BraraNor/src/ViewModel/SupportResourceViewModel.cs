/*
 * Holds the address and title of a support resource page; setting BaseUrl raises a change
 * notification so that bindings update.
 */
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SupportResourceViewModel : BaseViewModel
    {
        public SupportResourceViewModel() { }

        public SupportResourceViewModel(string baseUrl, string title) {
            BaseUrl = baseUrl;
            Title = title;
        }

        string baseUrl { get; set; }

        public string BaseUrl
        {
            get => baseUrl;
            set {
                baseUrl = value;
                NotifyPropertyChanged("BaseUrl");
            }
        }
    }
}
