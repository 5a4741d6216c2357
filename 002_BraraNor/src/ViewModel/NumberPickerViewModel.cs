/*
 * Keeps a nullable float and the text typed for it in step for a numeric entry field. Text set
 * through Value is cleaned, parsed and stored in both NumberValue and the cached string. The
 * cached string is built from NumberValue only the first time it is read. Required fields get an
 * asterisk on the label and a "(required)" placeholder.
 */
using System;
using BraraNor.Delegates;
using BraraNor.ViewModel;

namespace BraraNor.ViewModel
{
    public class NumberPickerViewModel : BaseViewModel
    {
        public NumberPickerViewModel(string label, float? value, bool isRequired)
        {
            Label = isRequired ? $"{label}*" : label;
            NumberValue = value;
            IsRequired = isRequired;
        }

        public string Label { get; set; }

        string _Value;
        public float? NumberValue { get; set; }
        public bool HasValue => NumberValue != null;

        public string Value
        {
            get
            {
                // The text is built once from NumberValue and then reused, so a null or missing
                // number shows as an empty field.
                return _Value ?? (_Value = NumberValue == null ? string.Empty : $"{NumberValue}");
            }
            set
            {
                if (value != null && value.Length > 0)
                {
                    // When two or more dots appear, the last one is removed and the setter runs
                    // again until at most one is left. For example, "1.2.3" becomes "1.23", which
                    // parses to 1.23.
                    var firstIndex = value.IndexOf('.');
                    var secondIndex = value.LastIndexOf('.');
                    if (firstIndex >= 0 && secondIndex >= 0 && firstIndex != secondIndex)
                    {
                        Value = value.Remove(secondIndex, 1);
                        this.NotifyPropertyChanged(nameof(Value));
                    }
                    else if (float.TryParse(value, out float result))
                    {
                        NumberValue = result;
                        _Value = value;
                    }
                    else
                    {
                        // Text that still fails to parse clears the field; the recursive call
                        // takes the empty branch and sets NumberValue to null.
                        Value = string.Empty;
                        this.NotifyPropertyChanged(nameof(Value));
                    }
                }
                else
                {
                    NumberValue = null;
                    _Value = string.Empty;
                }
            }
        }

        public string PlaceholderValue => $"Enter number {(IsRequired ? "(required)" : "(optional)")}";

        public bool IsRequired { get; set; }
    }
}
