/*
 * Backs a tappable comment field that shows either its value or a placeholder and opens a
 * CommentInputViewModel popup for editing. The popup receives the current value, the label, the
 * length limit and SaveComment as its callback. SaveComment stores the edited text, which notifies
 * the UI, and then passes it on to the optional action supplied by the caller.
 */
using BraraNor.Delegates;
using BraraNor.Services;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class CommentsPickerViewModel : BaseViewModel
    {
        public string Label { get; set; }
        public bool ReadOnly { get; set; }
        public bool IsRequired { get; set; }
        public ICommand Command { get; set; }
        private readonly Action<string> _Action;
        private readonly int _MaxInputLength = 255;
        private bool _IsVisible = true;
        private string _Value;
        private readonly string _ValuePlaceholder;

        /// <summary>
        /// Sets only Command; NavigationDelegate and Label stay unset unless assigned later, and
        /// doComments relies on NavigationDelegate.
        /// </summary>
        public CommentsPickerViewModel()
        {
            Command = GetCommand(doComments);
        }
        public CommentsPickerViewModel(string label, string value, bool isRequired, INavigationDelegate navDelegate, Action<string> action = null, int maxInputLength = 255, bool readOnly = false, string valuePlaceholder = null)
            : this()
        {
            _Action = action;
            _MaxInputLength = maxInputLength;
            _Value = value;
            _ValuePlaceholder = valuePlaceholder;
            // A required field's label gets a trailing asterisk, and that marked label also
            // becomes the popup's title.
            Label = isRequired
                ? $"{label}*"
                : label;
            IsRequired = isRequired;
            NavigationDelegate = navDelegate;
            ReadOnly = readOnly;
        }
        public string Value
        {
            get => _Value;
            set
            {
                _Value = value;
                NotifyPropertyChanged(nameof(Value));
                // ValuePlaceholder is computed from Value, so it must be notified along with it.
                NotifyPropertyChanged(nameof(ValuePlaceholder));
            }
        }
        /// <summary>
        /// Priority: a non-empty Value, then the caller's placeholder, then the optional or
        /// required default from LabelService, depending on IsRequired.
        /// </summary>
        public string ValuePlaceholder
        {
            get
            {
                if (!string.IsNullOrEmpty(Value))
                {
                    return Value;
                }
                else if (!IsRequired)
                {
                    return string.IsNullOrEmpty(_ValuePlaceholder)
                        ? LabelService.Instance.LabelOptionalTextFieldPlaceholder()
                        : _ValuePlaceholder;
                }
                else
                {
                    return string.IsNullOrEmpty(_ValuePlaceholder)
                        ? LabelService.Instance.LabelRequiredTextFieldPlaceholder()
                        : _ValuePlaceholder;
                }
            }
        }
        public bool IsVisible
        {
            get => _IsVisible;
            set
            {
                _IsVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }
        /// <summary>
        /// Uses IsNullOrWhiteSpace, so a value made only of spaces counts as no value here while
        /// ValuePlaceholder still shows it.
        /// </summary>
        public bool HasValue { get => (!string.IsNullOrWhiteSpace(Value)); }

        public CommentInputViewModel CommentInputViewModel { get; set; }

        public async Task doComments()
        {
            this.CommentInputViewModel = new CommentInputViewModel(Value, Label, new Action<string>(SaveComment), _MaxInputLength);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.CommentInputPage", CommentInputViewModel, NavigationDelegate);
        }

        void SaveComment(string comment)
        {
            Value = comment;
            _Action?.Invoke(comment);
        }
    }
}
