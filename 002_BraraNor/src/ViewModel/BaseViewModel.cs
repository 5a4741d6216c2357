using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Delegates;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Base of every view model: change notification for bindings, the page's navigation, the
    /// service locator, commands and analytics.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        private string title;
        private bool isPortraitMode;

        public BaseViewModel()
            : this(ServiceLocator.Current, null)
        {
        }

        public BaseViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
        {
            Sl = serviceLocator;
            NavigationDelegate = navigationDelegate;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by the page that shows this view model.
        /// </summary>
        public INavigationDelegate NavigationDelegate { get; set; }

        public IServiceLocator Sl { get; }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// The automation id UI tests find the element by.
        /// </summary>
        public string QaIdentifier { get; set; }

        public bool IsPortraitMode
        {
            get { return isPortraitMode; }
            set
            {
                isPortraitMode = value;
                NotifyPropertyChanged("IsPortraitMode");
            }
        }

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A new command on every call; an exception it throws is logged, not rethrown.
        /// </summary>
        public ICommand GetCommand(Func<Task> execute)
        {
            return new Command(async () => await RunLogged(execute));
        }

        /// <summary>
        /// As GetCommand, with the command parameter passed on as T.
        /// </summary>
        public ICommand GetCommand<T>(Func<T, Task> execute)
        {
            return new Command<T>(async parameter => await RunLogged(() => execute(parameter)));
        }

        /// <summary>
        /// withZone adds the signed-in user's zone id to the event's properties.
        /// </summary>
        public async Task RecordAnalyticsEvent(string eventName, Dictionary<string, string> eventParams = null, bool withZone = false)
        {
            var analytics = Sl.Get<IAnalyticsProvider>(false);
            if (withZone)
            {
                await analytics.LogEventWithZone(eventName, Sl, eventParams);
            }
            else
            {
                await analytics.LogEvent(eventName, eventParams);
            }
        }

        public Task ShowAlert(string message)
        {
            return NavigationDelegate.ShowAlert(LabelCodes.Alert, message, LabelCodes.Okay);
        }

        /// <summary>
        /// Opens the selector of one picker; the choice (or none, for an optional picker) is written back to it.
        /// </summary>
        protected async Task Pick(string itemType, ValuePickerViewModel picker, string parentId, Action<MultiSelectItem> changed = null)
        {
            var vm = new SimpleItemSelectViewModel(itemType, picker.ValueId.ToString(), picker.Label, parentId, NullSelectEnabled: !picker.IsRequired,
                action: item =>
                {
                    picker.Value = item?.DisplayValue;
                    picker.ValueId = item?.Id ?? 0;
                    changed?.Invoke(item);
                });
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        private static async Task RunLogged(Func<Task> execute)
        {
            try
            {
                await execute();
            }
            catch (Exception ex)
            {
                await Log.Instance.LogException(ex);
            }
        }
    }
}
