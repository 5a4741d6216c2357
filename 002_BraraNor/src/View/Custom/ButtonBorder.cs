using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Toolbar button drawn round by its renderer, with an outline when IsBorder is set (white when selected).
    /// </summary>
    public class ButtonBorder : Button
    {
        public static readonly BindableProperty IsBorderProperty =
            BindableProperty.Create(nameof(IsBorder), typeof(bool), typeof(ButtonBorder), false);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ButtonBorder), false);

        public bool IsBorder
        {
            get => (bool)GetValue(IsBorderProperty);
            set => SetValue(IsBorderProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
