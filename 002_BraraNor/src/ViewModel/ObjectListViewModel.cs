/*
 * Backs an editable list popup for items of any type. The user types a NewItem, the add command
 * checks it with the optional Validator and appends it to ListItems, and the remove command drops
 * an item on the UI thread. Both commands act on the same observable collection that the page
 * binds to. The show and cancel commands push and pop the edit page through the navigation
 * delegate, passing this view model as its context. GetValues copies the collection out once
 * editing is done.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Delegates;
using BraraNor.Strings.enUS;

namespace BraraNor.ViewModel
{
    public class ObjectListViewModel<T> : BaseViewModel
    {
        ICommand showEditItemListCommand;
        public ObjectListViewModel(string title, string newItemPlaceholderText, Func<T, bool> validator, T[] values, INavigationDelegate navDelegate)
        {
            NavigationDelegate = navDelegate;
            // A null values array starts an empty list rather than failing.
            ListItems = new ObservableCollection<T>(values ?? new T[0]);
            RemoveItemCommand = GetCommand<T>(async arg =>
            {
                await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => RemoveValue(arg));
            });
            AddItemCommand = GetCommand(async () => await AddValue(NewItem));
            Title = title;
            NewItemPlaceholderText = newItemPlaceholderText;
            Validator = validator;
        }

        public Func<T, bool> Validator { get; set; }
        public string NewItemPlaceholderText { get; set; }

        public ICommand ShowEditItemListCommand
        {
            get
            {
                // Each command is created on first read and reused after that. The edit page is
                // looked up by its type name and given this instance as its context.
                return showEditItemListCommand ?? (
                           showEditItemListCommand = GetCommand(async () =>
                               await NavigationDelegate?.PushPopupAsync(
                                   "BraraNor.View.StringListEditPage",
                                   this,
                                   NavigationDelegate)));
            }
        }

        ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (
                           cancelCommand = GetCommand(async () =>
                               await NavigationDelegate?.PopPopupAsync()));
            }
        }
        
        public string CancelText => LabelCodes.Close;

        T newItem;
        public T NewItem
        {
            get => newItem;
            set
            {
                newItem = value;
                this.NotifyPropertyChanged(nameof(NewItem));
                // IsAddEnabled depends on NewItem, so bound controls are told to re-check it.
                this.NotifyPropertyChanged(nameof(IsAddEnabled));
            }
        }
        public ICommand RemoveItemCommand { get; set; }
        public ICommand AddItemCommand { get; set; }
        public ObservableCollection<T> ListItems { get; set; }
        public bool IsAddEnabled
        {
            get
            {
                if (typeof(T) == typeof(string))
                {
                    // For strings, an empty entry also disables adding; for other types only null
                    // does.
                    return !string.IsNullOrEmpty(NewItem as string);
                }

                return NewItem != null;
            }
        }

        public void RemoveValue(T value)
        {
            // Only the first equal item is removed; nothing happens if the value is absent.
            ListItems.Remove(value);
            this.NotifyPropertyChanged(nameof(ListItems));
        }

        public async Task AddValue(T value)
        {
            // With no Validator set, every value is accepted.
            if (Validator == null || Validator(value))
            {
                ListItems.Add(value);
                // Resetting NewItem clears the entry field and, through its setter, updates
                // IsAddEnabled.
                NewItem = default(T);
                this.NotifyPropertyChanged(nameof(ListItems));
            }
            else
            {
                // A rejected value stays in NewItem so the user can correct it.
                await NavigationDelegate.ShowAlert(LabelCodes.Alert, LabelCodes.InvalidValue, LabelCodes.Okay);
            }
        }

        public T[] GetValues()
        {
            // Returns a copy, so later edits to the list do not change the returned array.
            return ListItems.ToArray();
        }
    }
}
