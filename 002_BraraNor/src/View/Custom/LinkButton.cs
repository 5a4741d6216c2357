using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class LinkButton : Button
    {
        /// <summary>
        /// When no value is set, TruncateMiddle is used as the default. TwoWay allows the value to be
        /// written back to the binding source.
        /// </summary>
        public static readonly BindableProperty TruncateModeProperty = BindableProperty.Create<LinkButton, TruncateMode>(
            w => w.TruncateMode, TruncateMode.TruncateMiddle, BindingMode.TwoWay, null, null, null, null);

        public TruncateMode TruncateMode
        {
            get => (TruncateMode) GetValue(TruncateModeProperty);
            set => SetValue(TruncateModeProperty, value);
        }
    }
}
