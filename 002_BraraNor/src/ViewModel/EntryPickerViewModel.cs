/*
 * Holds a text field's caption, value, and required and visible flags. The placeholder switches
 * between LabelService's required and optional wording, and setting Value notifies the view.
 */
namespace BraraNor.ViewModel
{
    /// <summary>
    /// A captioned text field (EntryPicker); the placeholder says whether it is required.
    /// </summary>
    public class EntryPickerViewModel : BaseViewModel
    {
        private string _Value;

        public EntryPickerViewModel(string label, string value, bool isRequired, bool isVisible)
        {
            Label = label;
            // The constructor sets the backing field directly, so the initial value raises no
            // change notification.
            _Value = value;
            IsRequired = isRequired;
            IsVisible = isVisible;
        }

        public string Label { get; }

        public bool IsRequired { get; }

        public bool IsVisible { get; }

        public string PlaceholderValue => IsRequired
            ? Services.LabelService.Instance.LabelRequiredTextFieldPlaceholder()
            : Services.LabelService.Instance.LabelOptionalTextFieldPlaceholder();

        public string Value
        {
            get => _Value;
            set
            {
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
    }
}
