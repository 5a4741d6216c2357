// Stands in for XLabs.Forms.Controls.CheckBox: a tickable box with a caption that can follow its state.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    /// <summary>
    /// A check box. Its caption is CheckedText or UncheckedText when set for the current state, else DefaultText.
    /// </summary>
    public class CheckBox : View
    {
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay);

        public static readonly BindableProperty DefaultTextProperty = BindableProperty.Create(nameof(DefaultText), typeof(string), typeof(CheckBox), string.Empty);

        public static readonly BindableProperty CheckedTextProperty = BindableProperty.Create(nameof(CheckedText), typeof(string), typeof(CheckBox), string.Empty);

        public static readonly BindableProperty UncheckedTextProperty = BindableProperty.Create(nameof(UncheckedText), typeof(string), typeof(CheckBox), string.Empty);

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public string DefaultText
        {
            get => (string)GetValue(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }

        public string CheckedText
        {
            get => (string)GetValue(CheckedTextProperty);
            set => SetValue(CheckedTextProperty, value);
        }

        public string UncheckedText
        {
            get => (string)GetValue(UncheckedTextProperty);
            set => SetValue(UncheckedTextProperty, value);
        }

        /// <summary>
        /// The caption shown beside the box.
        /// </summary>
        public string Text
        {
            get
            {
                var text = Checked ? CheckedText : UncheckedText;
                return string.IsNullOrEmpty(text) ? DefaultText : text;
            }
        }
    }
}
