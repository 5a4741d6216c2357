/*
 * Row model for a field whose value is chosen with a picker. It holds a label, which gets a
 * trailing "*" when the field is required, plus the chosen value and its numeric id. It also
 * carries the command that opens the picker. ValuePlaceholder picks the text to show: the value
 * first, then a custom label, then a "Required" or "Optional" label. Value and IsVisible raise
 * change notification, and the other properties are plain.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Newtonsoft.Json;
using BraraNor.Services;

namespace BraraNor.ViewModel
{
   

    public class ValuePickerViewModel : BaseViewModel
    {
        private string _Value;
        private bool _IsVisible;

		/// <summary>
		/// Leaves the field hidden, with every other property at its default.
		/// </summary>
		public ValuePickerViewModel()
		{
            IsVisible = false;
		}

        /// <summary>
        /// A null selectedItem becomes an empty value with id 0, so HasValue is false.
        /// </summary>
        public ValuePickerViewModel(string label, MultiSelectItem selectedItem, bool required, ICommand command = null, bool visible = true, string customLabel = null) : this(label, selectedItem?.DisplayValue ?? string.Empty, selectedItem?.Id ?? 0, required, command, visible, customLabel)
        {
            
        }

        /// <summary>
        /// Starts with no value and id 0.
        /// </summary>
        public ValuePickerViewModel(string label, bool required, ICommand command, bool visible = true) : this(label, null, 0, required, command, visible, null)
        {

        }

        public ValuePickerViewModel(string label, string value = null, int valueId = 0, bool isRequired = false, ICommand command = null, bool isFieldVisible = true, string customLabel = null)
        {           
            // A required label "Project" becomes "Project*".
            Label = isRequired ? string.Format("{0}*", label) : label;

            Value = value;
            ValueId = valueId;
            IsRequired = isRequired;

            Command = command;
            IsVisible = isFieldVisible;

            CustomLabel = customLabel;

        }

        public string Label
        {
            get;
            set;
        }

        public string CustomLabel { get; set; }

        /// <summary>
        /// Asks the device service on every read, and is true on Android.
        /// </summary>
        public bool ShowShadow => DependencyService.Get<Interfaces.IDeviceInfo>().Android;

        public string ValuePlaceholder
        {
            get
            {
                if (!String.IsNullOrEmpty(Value))
                {
                    return Value;
                }
                else if (!String.IsNullOrEmpty(CustomLabel))
                {
                    return CustomLabel;
                }
                else
                {
                    // Reached only with no value and no custom label. A required field then shows
                    // the "Required" label and an optional one shows "Optional".
                    if (IsRequired)
                        return LabelService.Instance.GetLabel("Required");
                    else
                        return LabelService.Instance.GetLabel("Optional");
                }
            }
        }

        public int ValueId
        {
            get;
            set;
        }

        /// <summary>
        /// None of the constructors set this, so it stays null until a caller assigns it.
        /// </summary>
        public string ValueKey
        {
            get;
            set;
        }

        public bool HasValue => !String.IsNullOrEmpty(Value);

        public String Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                NotifyPropertyChanged("Value");
                // ValuePlaceholder is derived from Value, so it is notified here as well.
                NotifyPropertyChanged("ValuePlaceholder");
            }
        }

        public bool IsRequired
        {
            get;
            set;
        }

        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                _IsVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Newtonsoft.Json leaves this property out when the view model is serialized.
        /// </summary>
        [JsonIgnore]
        public ICommand Command
        {
            get;
            set;
        }
    }
}
