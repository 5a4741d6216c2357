/*
 * Holds the message shown by a loading popup; Text raises no change notification, so it should be
 * set before the popup binds.
 */
using Plugin.Media.Abstractions;
using BraraNor.Delegates;
using BraraNor.Logging;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.View;
using BraraNor.ViewModel.ListItems;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class LoadingPopupViewModel : BaseViewModel
    {
        public string Text { get; set; }

    }
}
