/*
 * Extends Button with three bindable properties: a QA identifier string, and a long-press command
 * with its parameter. Each one is registered with a null default and two-way default binding. Its
 * CLR wrapper just reads and writes the bindable value store.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class GestureButton : Button
    {
        /// <summary>
        /// Because the default mode is two-way, a plain XAML binding also writes values set on the
        /// button back to the source.
        /// </summary>
        public static readonly BindableProperty QaIdentifierProperty =
            BindableProperty.Create(
                nameof(QaIdentifier),
                typeof(string),
                typeof(GestureButton),
                null,
                BindingMode.TwoWay,
                null,
                null);

        public string QaIdentifier
        {
            // The as cast returns null instead of throwing when no string is stored.
            get => GetValue(QaIdentifierProperty) as string;
            set => SetValue(QaIdentifierProperty, value);
        }

        public static readonly BindableProperty LongPressCommandProperty =
            BindableProperty.Create(
                nameof(LongPressCommand),
                typeof(ICommand),
                typeof(GestureButton),
                null,
                BindingMode.TwoWay,
                null,
                null);

        public ICommand LongPressCommand
        {
            get => (ICommand)GetValue(LongPressCommandProperty);
            set => SetValue(LongPressCommandProperty, value);
        }

        /// <summary>
        /// Typed as object, so any value can be bound and passed along with the command.
        /// </summary>
        public static readonly BindableProperty LongPressCommandParameterProperty =
            BindableProperty.Create(
                nameof(LongPressCommandParameter),
                typeof(object),
                typeof(GestureButton),
                null,
                BindingMode.TwoWay,
                null,
                null);

        public object LongPressCommandParameter
        {
            get => GetValue(LongPressCommandParameterProperty);
            set => SetValue(LongPressCommandParameterProperty, value);
        }
    }
}
